/*
 * Drives WiFi setup of a LabelWriter through its command processor: reading and writing the
 * network configuration, status and setup, connecting by WPS or by explicit settings with optional
 * certificate uploads, disconnecting, and scanning for networks. Each public operation sets the
 * inherited SuspendStatusRequests flag for its duration and clears it in a finally block, so
 * status polling does not interleave with the multi-step exchange. The long operations share one
 * pattern. They send commands, then poll WiFi or scan status every PollInterval up to a time
 * limit, resending a lock command as a keep-alive. Finally they send an end-of-print-job command
 * through TryUnlock to release the printer.
 */
using DYMO.CrossPlatform.Common;
using DYMO.PrinterCommands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Printers
{
    // ReSharper disable once InconsistentNaming
    internal class LabelWriterWiFiConfigPrinterCommunication : LabelWriterLANConfigPrinterCommunication, Public.Interfaces.IWiFiConfiguration, Public.Interfaces.ILANConfiguration
    {
        #region Constants
        /// <summary>
        /// Interval between keep-alive lock commands while polling. Divided by PollInterval it
        /// gives 10, so the keep-alive goes out on poll loops 0, 10, 20 and so on.
        /// </summary>
        private static readonly TimeSpan KeepAlive = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Time allowed per scan; WaitForScanCompleted multiplies it by NumberOfNetworkScans to get
        /// its overall limit.
        /// </summary>
        private static readonly TimeSpan ScanMaxTime = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Delay before every status poll; every loop limit below is a time span divided by this
        /// value.
        /// </summary>
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Limit for WaitForConnectCompleted: 60000 ms / 500 ms gives 120 polls.
        /// </summary>
        private static readonly TimeSpan ConnectTimeout = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Limit for WaitForWpsConnectCompleted: 120000 ms / 500 ms gives 240 polls.
        /// </summary>
        private static readonly TimeSpan WalkTime = TimeSpan.FromMinutes(2);
        /// <summary>
        /// How many times the start-scan command is sent, and the multiplier for the scan wait
        /// limit (3 × 5000 / 500 = 30 polls).
        /// </summary>
        private const int NumberOfNetworkScans = 3;
        #endregion

        #region Constructors
        public LabelWriterWiFiConfigPrinterCommunication(string printerName, string driverName, IPrinterCommunicationDecorator printerCommDecorator, IPrintDecorator printDecorator) : base(printerName, driverName, printerCommDecorator, printDecorator)
        {
        }
        #endregion

        #region IWiFiConfiguration implementation

        /// <summary>
        /// Fetch the network configuration from the printer.
        /// </summary>
        /// <returns></returns>
        public async Task<NetworkConfiguration> GetWiFiNetworkConfiguration()
        {
            // Any exception from the command processor propagates to the caller; the finally block
            // still resumes status requests.
            try
            {
                SuspendStatusRequests = true;
                var command = CommandWiFiNetworkConfig.GetReadCommand();
                return (await PrinterCommunicationDecorator.GetCommandProcessor(this).ProcessCommand(command)).Result;
            }
            finally
            {
                SuspendStatusRequests = false;
            }
        }

        /// <summary>
        /// Sets the network configuration of the printer.
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        public async Task<bool> SetWiFiNetworkConfiguration(NetworkConfiguration configuration)
        {
            // Unlike the getters, every exception is swallowed here and reported only as a false
            // return.
            try
            {
                SuspendStatusRequests = true;
                var command = CommandWiFiNetworkConfig.GetWriteCommand(configuration);
                await PrinterCommunicationDecorator.GetCommandProcessor(this).ProcessCommand(command);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                SuspendStatusRequests = false;
            }
        }

        /// <summary>
        /// Fetch the WiFi Status from the printer.
        /// </summary>
        /// <returns></returns>
        public async Task<WiFiStatus> GetWiFiStatus()
        {
            try
            {
                SuspendStatusRequests = true;
                var command = CommandWiFiStatus.GetReadCommand();
                return (await PrinterCommunicationDecorator.GetCommandProcessor(this).ProcessCommand(command)).Result;
            }
            finally
            {
                SuspendStatusRequests = false;
            }
        }

        /// <summary>
        /// Fetch the wifi setup.
        /// </summary>
        /// <returns></returns>
        public async Task<WiFiSetup> GetWiFiSetup()
        {
            try
            {
                SuspendStatusRequests = true;
                var command = CommandWiFiSetup.GetReadCommand();
                return (await PrinterCommunicationDecorator.GetCommandProcessor(this).ProcessCommand(command)).Result;
            }
            finally
            {
                SuspendStatusRequests = false;
            }
        }

        /// <summary>
        /// Connect to a WiFi network by using the Wi-Fi Protected Setup (WPS) feature.
        ///
        /// When this method is called, the printer will enter a state where it waits for a WiFi network device to also initiate communication. 
        /// The WiFi Network device MUST initiate the communication. This method will return a failure (false) if the WiFi Network device 
        /// fails to initiate communication with the printer.
        ///
        /// Once the WiFi Network device initiates communication, then the printer and WiFi Network device will exchange WiFi network 
        /// information. When done, the printer will notify the caller via the return value that the WPS feature successfully completed.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConnectByWps(uint? pin)
        {
            // Status requests stay suspended for the whole WPS exchange, including the cleanup
            // commands in the inner finally.
            try
            {
                SuspendStatusRequests = true;
                var processor = PrinterCommunicationDecorator.GetCommandProcessor(this);
                // Puts the printer into WPS mode with the given PIN, which may be null.
                await CommandWiFiWPS.GetWriteCommand(new WiFiWPS { WPSEnabled = true, Pin = pin }).SendCommand(processor);
                try
                {
                    // Polls for up to WalkTime; the result is true only when the printer reports
                    // Connected.
                    return await WaitForWpsConnectCompleted(processor);
                }
                finally
                {
                    // Runs whether the wait succeeded, failed or threw. The printer is released
                    // and WPS is switched off again, so it does not stay in WPS mode after this
                    // method returns.
                    await TryUnlock(processor);
                    await CommandWiFiWPS.GetWriteCommand(new WiFiWPS { WPSEnabled = false }).SendCommand(processor);
                }
            }
            finally
            {
                SuspendStatusRequests = false;
            }
        }

        /// <summary>
        ///  Connect to a WiFi network.
        /// </summary>
        /// <param name="setup">The desired network to connect to.</param>
        /// <param name="config">Privacy settings for the wireless network.</param>
        /// <param name="caCertificatePath">PEM format (Base64-encoded DER) certificate. 
        /// Required for 802.1x network security (most enterprise networks). null for other authentication types.</param>
        /// <param name="userCertificatePath">PEM format (Base64-encoded DER) certificate.
        /// Optional for 802.1x authentication. null for other authentications.</param>
        /// <param name="userCertificateKeyPath">PEM format (Base64-encoded DER) private key.
        /// Required only when the UserCertificate file is provided.</param>
        /// <returns></returns>
        public async Task<bool> ConnectToWiFiNetwork(WiFiSetup setup, NetworkConfiguration config, string caCertificatePath, string userCertificatePath, string userCertificateKeyPath)
        {
            // Status requests are suspended before the try; the finally block resumes them only
            // after the unlock.
            SuspendStatusRequests = true;
            var processor = PrinterCommunicationDecorator.GetCommandProcessor(this);
            try
            {
                // The network configuration is written as disabled and then enabled before any
                // certificate or setup is sent.
                await CommandWiFiNetworkConfig.GetWriteCommand(new NetworkConfiguration() { NetworkEnabled = false }).SendCommand(processor);
                await CommandWiFiNetworkConfig.GetWriteCommand(new NetworkConfiguration() { NetworkEnabled = true }).SendCommand(processor);

                // Each upload is skipped when its path is null, empty or names no existing file,
                // so callers pass null for certificates they do not use. An upload that cannot
                // lock the printer throws and aborts the connect.
                await UploadFile(processor, new CommandWifiCertificateAuthoritySetup(), caCertificatePath);
                await UploadFile(processor, new CommandWifiClientCertificateSetup(), userCertificatePath);
                await UploadFile(processor, new CommandWifiClientCertificateKeySetup(), userCertificateKeyPath);

                // Setup and privacy configuration are written before the connect command, which
                // names the same SSID and BSSID as the setup.
                await CommandWiFiSetup.GetWriteCommand(setup).SendCommand(processor);
                await CommandWiFiNetworkConfig.GetWriteCommand(config).SendCommand(processor);
                await CommandWiFiConnect.GetWriteCommand(new WiFiConnect { SSID = setup.SSID, BSSID = setup.BSSID, Connect = true }).SendCommand(processor);

                // Returns false on timeout or on a failure state reported for this SSID; status
                // naming other SSIDs is ignored while waiting.
                return await WaitForConnectCompleted(processor, setup.SSID);
            }
            finally
            {
                // Releases the printer even when an upload or command threw; that exception still
                // propagates afterwards.
                await TryUnlock(processor);
                SuspendStatusRequests = false;
            }
        }

        /// <summary>
        /// Polls WiFi status after WPS has been enabled. Any terminal state ends the wait
        /// immediately, including Idle and Disconnected. Connecting, WPSConnecting and unlisted
        /// values keep it going. A failing status command is logged and still counts as a loop, so
        /// the wait is bounded at maxLoops polls either way.
        /// </summary>
        private static async Task<bool> WaitForWpsConnectCompleted(CommandProcessor processor)
        {
            var keepAliveCommand = PrinterStatusCommand<Lw550PrinterStatus>.GetLockCommand();
            var statusCommand = CommandWiFiStatus.GetReadCommand();

            var loops = 0;
            // 120000 / 500 = 240 polls, about two minutes plus the time the commands take.
            var maxLoops = (int)(WalkTime.TotalMilliseconds / PollInterval.TotalMilliseconds);
            do
            {
                await Task.Delay(PollInterval);
                try
                {
                    switch ((await statusCommand.SendCommand(processor)).Result.IPv4WirelessConnectionStatus)
                    {
                        case EIPv4WirelessConnectionStatus.Connected:
                            return true;

                        case EIPv4WirelessConnectionStatus.ConnectionFailure:
                        case EIPv4WirelessConnectionStatus.Disconnected:
                        case EIPv4WirelessConnectionStatus.Idle:
                            return false;

                        case EIPv4WirelessConnectionStatus.Connecting:
                        case EIPv4WirelessConnectionStatus.WPSConnecting:
                        default:
                            // With KeepAlive / PollInterval = 10, the lock command is resent on
                            // loops 0, 10, 20 and so on while the connection is still pending.
                            if ((loops % (KeepAlive.TotalMilliseconds / PollInterval.TotalMilliseconds)) == 0)
                            {
                                await keepAliveCommand.SendCommand(processor);
                            }
                            break;
                    }
                }
                catch (DYMOPrinterCommandException ex)
                {
                    DYMOLog.Error(ex);
                }
                loops++;
            }
            while (loops < maxLoops);
            return false;
        }

        /// <summary>
        /// Works like the WPS wait, but a status is judged only when its SSID equals the target. A
        /// status still naming a previous network therefore neither succeeds nor fails the wait.
        /// The keep-alive is sent on its schedule for every non-terminal poll, whether the SSID
        /// matched or not.
        /// </summary>
        private static async Task<bool> WaitForConnectCompleted(CommandProcessor processor, string targetSsid)
        {
            var keepAliveCommand = PrinterStatusCommand<Lw550PrinterStatus>.GetLockCommand();
            var statusCommand = CommandWiFiStatus.GetReadCommand();

            var loops = 0;
            var maxLoops = (int)(ConnectTimeout.TotalMilliseconds / PollInterval.TotalMilliseconds);
            do
            {
                await Task.Delay(PollInterval);
                try
                {
                    var statusCmdResult = await statusCommand.SendCommand(processor);
                    // C# string equality is ordinal and case-sensitive; a null SSID from the
                    // printer matches only a null target.
                    if (statusCmdResult.Result.SSID == targetSsid)
                    {
                        switch (statusCmdResult.Result.IPv4WirelessConnectionStatus)
                        {
                            case EIPv4WirelessConnectionStatus.Connecting:
                            case EIPv4WirelessConnectionStatus.WPSConnecting:
                                break;

                            case EIPv4WirelessConnectionStatus.Connected:
                                return true;

                            case EIPv4WirelessConnectionStatus.ConnectionFailure:
                            case EIPv4WirelessConnectionStatus.Disconnected:
                            case EIPv4WirelessConnectionStatus.Idle:
                                return false;
                        }
                    }
                    // Reached for Connecting, WPSConnecting, unlisted states and SSID mismatches.
                    if ((loops % (KeepAlive.TotalMilliseconds / PollInterval.TotalMilliseconds)) == 0)
                    {
                        await keepAliveCommand.SendCommand(processor);
                    }
                }
                catch (DYMOPrinterCommandException ex)
                {
                    DYMOLog.Error(ex);
                }

                loops++;
            }
            while (loops < maxLoops);
            return false;
        }

        /// <summary>
        /// Uploads one file while the printer is locked. An empty lock result throws before
        /// anything is sent. So does a status whose print status is neither idle nor printing. A
        /// non-empty result with a null status passes the check.
        /// </summary>
        private static async Task UploadFile(CommandProcessor processor, IFileUploadCommand fileUploadCommand, string filename)
        {
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            {
                return;
            }

            // The file is read fully into memory before locking, so a read failure leaves the
            // printer untouched.
            var data = File.ReadAllBytes(filename);
            var lockResult = await PrinterStatusCommand<Lw550PrinterStatus>.GetLockCommand().SendCommand(processor);
            if ((lockResult is EmptyCommandResult<Lw550PrinterStatus>) || ((lockResult.Result != null) && (lockResult.Result.PrintStatus != EPrintStatus.Idle) && (lockResult.Result.PrintStatus != EPrintStatus.Idle) && (lockResult.Result.PrintStatus != EPrintStatus.Printing)))
            {
                throw new DYMOPrinterException("Can't obtain lock");
            }
            try
            {
                // The upload command splits the data into as many write commands as it needs, and
                // they are sent in order.
                foreach (var c in fileUploadCommand.GetWriteCommands(data))
                {
                    await c.SendCommand(processor);
                }
            }
            finally
            {
                // Always ends the job once the lock was taken, even if a chunk write threw; unlike
                // TryUnlock, a failure here is not caught.
                await EndOfPrintJobCommand.GetWriteCommand().SendCommand(processor);
            }
        }

        /// <summary>
        /// Disconnect from wireless network. 
        /// </summary>
        /// <param name="ssid">Network Service Set Identifier.</param>
        /// <returns></returns>
        public async Task<bool> DisconnectFromNetwork(string ssid)
        {
            try
            {
                SuspendStatusRequests = true;
                // No BSSID is set, so only the SSID identifies the network to drop.
                var command = CommandWiFiConnect.GetWriteCommand(new WiFiConnect { SSID = ssid, Connect = false });
                await PrinterCommunicationDecorator.GetCommandProcessor(this).ProcessCommand(command);
                return true;
            }
            catch (DYMOPrinterException ex)
            {
                // Only DYMOPrinterException is turned into false; other exception types propagate.
                DYMOLog.Error(ex);
                return false;
            }
            finally
            {
                SuspendStatusRequests = false;
            }
        }

        /// <summary>
        /// Get a list of available wireless networks as a result of a network scan (which is a side effect of this method) that was initiated in this method.
        /// </summary>
        /// <returns>List of available networks.</returns>
        public async Task<IEnumerable<WiFiAvailableNetworkDetails>> GetAvailableNetworks()
        {
            // The processor is obtained once and reused for both the scan and the read.
            var processor = PrinterCommunicationDecorator.GetCommandProcessor(this);
            try
            {
                // If the scan does not finish within its limit, ScanForNetworks throws
                // DYMOPrinterException and no networks are read.
                SuspendStatusRequests = true;

                // scan for networks
                await ScanForNetworks(processor);

                // retrieve networks from printer
                return await GetAvailableNetworksFromPrinter(processor);
            }
            finally
            {
                SuspendStatusRequests = false;
            }
        }

        /// <summary>
        /// Resets the scan flag, then requests a scan NumberOfNetworkScans times before waiting.
        /// The printer is released in a finally block whatever the outcome.
        /// </summary>
        private async Task ScanForNetworks(CommandProcessor processor)
        {
            // clear scan command
            await CommandWiFiScan.GetWriteCommand(new WiFiScan { InProgress = false }).SendCommand(processor);

            // start scan command
            var startScanCommand = CommandWiFiScan.GetWriteCommand(new WiFiScan { InProgress = true });
            // send the scan command several times
            var loops = 0;
            while (loops < NumberOfNetworkScans)
            {
                // The sends go back to back, with no delay or status check between them.
                await startScanCommand.SendCommand(processor);
                loops++;
            }

            // wait for scan to complete
            try
            {
                if (!await WaitForScanCompleted(processor))
                {
                    throw new DYMOPrinterException("Network scan did not complete successfully.");
                }
            }
            finally
            {
                await TryUnlock(processor);
            }
        }

        /// <summary>
        /// Sends end-of-print-job to release a lock taken by the keep-alive or upload lock
        /// commands. Command failures are logged rather than thrown, so cleanup in finally blocks
        /// cannot replace the original exception with a command error.
        /// </summary>
        private static async Task TryUnlock(CommandProcessor processor)
        {
            try
            {
                await EndOfPrintJobCommand.GetWriteCommand().SendCommand(processor);
            }
            catch (DYMOPrinterCommandException ex)
            {
                DYMOLog.Error(ex);
            }
        }

        /// <summary>
        /// Polls the scan flag until the printer reports no scan in progress. Here maxLoops is a
        /// double: (3 × 5000) / 500 = 30 polls. Command failures are ignored silently and still
        /// count as a loop.
        /// </summary>
        private static async Task<bool> WaitForScanCompleted(CommandProcessor processor)
        {
            var keepAliveCommand = PrinterStatusCommand<Lw550PrinterStatus>.GetLockCommand();
            var scanStatusCommand = CommandWiFiScan.GetReadCommand();

            var loops = 0;
            var maxLoops = (NumberOfNetworkScans * ScanMaxTime.TotalMilliseconds) / PollInterval.TotalMilliseconds;
            do
            {
                await Task.Delay(PollInterval);
                try
                {
                    if (!(await scanStatusCommand.SendCommand(processor)).Result.InProgress)
                    {
                        return true;
                    }
                    if ((loops % (KeepAlive.TotalMilliseconds / PollInterval.TotalMilliseconds)) == 0)
                    {
                        await keepAliveCommand.SendCommand(processor);
                    }

                }
                catch (DYMOPrinterCommandException)
                {
                    // some printer requests will fail while scanning - that's acceptable. Wait for scan to complete and try again.
                }

                loops++;
            }
            while (loops < maxLoops);
            return false;
        }

        /// <summary>
        /// Repeats the available-networks request, appending each batch, until the number collected
        /// reaches NumNetworks from the latest response. If the printer reports zero networks, only
        /// one request is made.
        /// </summary>
        private static async Task<IEnumerable<WiFiAvailableNetworkDetails>> GetAvailableNetworksFromPrinter(CommandProcessor processor)
        {
            const byte maxNetworks = 0;

            var networks = new List<WiFiAvailableNetworkDetails>();

            int totalNetworks;
            do
            {
                var response = await CommandWiFiAvailableNetworks.GetReadCommand(new WiFiAvailableNetworksRequest { MaxNetworks = maxNetworks }).SendCommand(processor);
                networks.AddRange(response.Result.NetworkDetails);
                // Each response's NumNetworks overwrites the previous total, so the loop condition
                // always uses the most recent figure.
                totalNetworks = response.Result.NumNetworks;
            }
            while (networks.Count < totalNetworks);

            // Remove entries with the same SSID, BSSID, and security settings.
            return networks.Distinct();
        }
        #endregion
    }
}
