/*
 * Connects a legacy printer communication object to the Windows print spooler and to a raw command
 * channel. Activate finds the PrintQueue, either on the shared LocalPrintServer or, for names
 * starting with two backslashes, on a remote print server. It then captures the caller's
 * dispatcher, runs a first status update and starts the status timer. StatusTimerElapsed polls the
 * queue through that dispatcher, and Deactivate disposes the queue and stops the timer.
 * GetCommandProcessor returns a cached TCP or USB processor, and UpdateConnectionType classifies
 * it.
 */
namespace DYMO.LabelAPI.Windows
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Printing;
    using System.Threading.Tasks;
    using CrossPlatform.Common;
    using Helpers;
    using Windows;
    using PrinterCommands;
    using System.Windows.Threading;
    using DYMO.LabelAPI.Windows.Printers;
    using DYMO.LabelAPI.Printers;

    #endregion

    /// <summary>
    /// Concrete implementation of PrintCommunicationDecorator
    /// to provide functionality for Windows Classic LabelWriter's, MicroLineWriter's
    /// and LabelPoint.
    /// </summary>
    internal class PrinterCommunicationDecorator : IPrinterCommunicationDecorator, IPrinterConnectionType
    {
        #region [Fields]

        /// <summary>
        /// One LocalPrintServer is created when the type is first used and is shared by all
        /// instances; Activate may replace it, and the replacement affects every instance from then
        /// on.
        /// </summary>
        static PrinterCommunicationDecorator()
        {
            _printServer = new LocalPrintServer();
        }

        /// <summary>
        /// Captured in Activate. StatusTimerElapsed uses it without a null check, so an Activate
        /// call without setQueueFromNewLPS must run before the first tick.
        /// </summary>
        private Dispatcher _queueDispatcher;
        private static LocalPrintServer _printServer;

        #endregion

        #region IPrinterCommunicationDecorator implementation

        /// <summary>
        /// PrintQueue associated with printer that sets from actual printer state
        /// </summary>
        internal PrintQueue PrintQueue { get; private set; }


        /// <summary>
        /// Activate status communication with printer, and create a printer queue
        /// </summary>
        public async Task Activate(BaseLegacyPrinterCommunication communication, bool setQueueFromNewLPS = false)
        {
            try
            {
                // Work happens only when not yet connected, or when setQueueFromNewLPS asks for
                // the queue to be looked up again. Any exception, including the empty-name one, is
                // logged and swallowed, so the returned task still completes normally.
                if (!communication.Connected || setQueueFromNewLPS == true)
                {
                    if (String.IsNullOrEmpty(communication.PrinterName))
                    {
                        throw new DYMOCommunicationException("Printer name cannot be null or empty");
                    }

                    if (communication.PrinterName.StartsWith(@"\\"))
                    {
                        CheckSharedPrinterStatus(communication);
                    }
                    else
                    {
                        if (setQueueFromNewLPS == true)
                        {
                            // On a refresh, a new LocalPrintServer is created only when there is
                            // no queue or the current queue's description is empty; otherwise the
                            // existing server does the lookup.
                            if (PrintQueue == null || String.IsNullOrEmpty(PrintQueue.Description) == true)
                            {
                                _printServer = new LocalPrintServer();
                            }
                        }
                        PrintQueue = _printServer.GetPrintQueue(communication.PrinterName);
                    }

                    // A refresh ends after the queue lookup and does not recapture the dispatcher,
                    // update the status or restart the timer.
                    if (setQueueFromNewLPS == false)
                    {
                        _queueDispatcher = Dispatcher.CurrentDispatcher;

                        //Don't update printer status for RollStatus object
                        if (!(communication is Public.Interfaces.IRollStatus))
                        {
                            await communication.UpdatePrinterStatus();
                        }

                        communication.StartStatusTimer();
                    }

                    if (!PrinterHelpers.IsSharedPrinter(communication))
                    {
                        // for shared printers we will keep Connected = False
                        communication.Connected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
            }
        }

        /// <summary>
        /// Deactivate communication and dispose printer queue if available
        /// </summary>
        public void Deactivate(BaseLegacyPrinterCommunication communication)
        {
            // Does nothing when Connected is false. Because the queue is cleared to null, a later
            // timer tick finds no queue and skips the status update.
            if (communication.Connected)
            {
                if (PrintQueue != null)
                {
                    PrintQueue.Dispose();
                    PrintQueue = null;
                }

                communication.StopStatusTimer();
                communication.Connected = false;
            }
        }

        /// <summary>
        /// Invoke runs the check on the captured dispatcher's thread and blocks until it returns.
        /// The update then runs only when a queue exists, Refresh succeeds and no job reports
        /// IsPrinting. For example, one printing job makes the count 1, so the update is skipped.
        /// </summary>
        public async Task StatusTimerElapsed(BaseLegacyPrinterCommunication communication)
        {
            //Only update status, if there is no jobs in printing queue, otherwise printer could fail with IOException, since request printer status
            //will be processed for asynchronous through PrintQueue, and we will have both asynchronous update and requests printer status.
            if (_queueDispatcher.Invoke(
                () =>
                {
                    if (PrintQueue == null)
                    {
                        return false;
                    }

                    try
                    {
                        PrintQueue.Refresh();
                        return PrintQueue.GetPrintJobInfoCollection().Where(p => p.IsPrinting).Count() == 0;
                    }
                    catch (InvalidOperationException)
                    {
                        // printer is offline or disconnected, do not refresh status
                        return false;
                    }
                    
                }))
            {
                await communication.UpdatePrinterStatus();
            }
        }

        public bool IsNetworkPrinter(BaseLegacyPrinterCommunication communication)
        {
            return PrintingSupportGateway.IsPrinterNetworked(communication.PrinterName);
        }

        public string GetLegacyStatus(BaseLegacyPrinterCommunication communication)
        {
            return PrintingSupportGateway.GetLabelWriterStatus(communication.PrinterName, false);
        }

        public bool IsSharedPrinter(BaseLegacyPrinterCommunication communication)
        {
            return PrinterHelpers.IsSharedPrinter(communication);
        }

        public bool IsConnected(BaseLegacyPrinterCommunication communication)
        {
            return PrintingSupportGateway.IsPrinterConnected(communication.PrinterName);
        }

        /// <summary>
        /// Gets port name of printer
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public string GetPortName(string printerName)
        {
            return WMIHelper.GetPortName(printerName);
        }

        /// <summary>
        /// Gets host name property of printer if it is network, otherwise returns null
        /// </summary>
        public string GetHostName(BaseLegacyPrinterCommunication communication, bool excludeLocal = false)
        {
            // Returns null both for a printer that is not networked and when no port name is
            // found.
            if (!IsNetworkPrinter(communication))
                return null;

            string portName = WMIHelper.GetPortName(communication.PrinterName);

            if (portName == null)
                return null;

            string hostName = WMIHelper.GetHostName(portName);

            return excludeLocal && !string.IsNullOrWhiteSpace(hostName) ? GetHostNameExcludeLocal(hostName) : hostName;
        }

        /// <summary>
        /// Removes local part of provided host address 
        /// </summary>
        /// <param name="hostAddress"></param>
        /// <returns></returns>
        private string GetHostNameExcludeLocal(string hostAddress)
        {
            var addressParts = hostAddress.Split(new char[] { '.' });

            // Only a host of exactly two dot-separated parts whose second part is "local", in any
            // case, is cut down. "printer.LOCAL" becomes "printer", while "printer.office.local"
            // and "printer" stay as they are.
            if (addressParts.Length == 2 && addressParts[1].Equals("local", StringComparison.InvariantCultureIgnoreCase))
            {
                hostAddress = addressParts[0];
            }

            return hostAddress;
        }

        /// <summary>
        /// Weak references let an unused processor be collected. There is one slot per type in each
        /// decorator, so while a processor is still alive it is returned whatever communication is
        /// passed.
        /// </summary>
        private WeakReference<CommandProcessorUSB> _usbProcessor;
        private WeakReference<CommandProcessorTCP> _tcpProcessor;

        public CommandProcessor GetCommandProcessor(BaseLegacyPrinterCommunication communication)
        {
            if (IsNetworkPrinter(communication))
            {
                if (_tcpProcessor == null || !_tcpProcessor.TryGetTarget(out var processor))
                {
                    // Port 9100 is the usual raw TCP printing port. The host name is requested
                    // without excludeLocal, so a ".local" suffix is kept.
                    processor = new CommandProcessorTCP(GetHostName(communication), 9100);
                    _tcpProcessor = new WeakReference<CommandProcessorTCP>(processor);
                }
                return processor;
            }

            if (_usbProcessor == null || !_usbProcessor.TryGetTarget(out var usbProcessor))
            {
                // Every USB processor from this decorator shares one throttler, which the Lazy
                // field creates on first use.
                usbProcessor = new CommandProcessorUSB(communication.PrinterName, _usbCommandThrottler.Value);
                _usbProcessor = new WeakReference<CommandProcessorUSB>(usbProcessor);
            }
            return usbProcessor;
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Check shared printer status within local printer server
        /// </summary>
        private void CheckSharedPrinterStatus(BaseLegacyPrinterCommunication communication)
        {
            if (!communication.PrinterName.StartsWith(@"\\"))
            {
                return;
            }

            try
            {
                // For "\\server\queue", lastSlash points at the final backslash and name becomes
                // "queue". Removing "\queue" from the full name leaves "\\server" as the print
                // server path.
                int lastSlash = communication.PrinterName.LastIndexOf(@"\");
                string name = communication.PrinterName.Substring(lastSlash + 1);
                var printServer = new PrintServer(communication.PrinterName.Replace(communication.PrinterName.Substring(lastSlash), ""));
                PrintQueue = printServer.GetPrintQueue(name);
                communication.Connected = true;

                // On success the connection state is mirrored onto the concrete communication
                // type. On failure both flags are set false, and the exception message is logged
                // at Info level and not rethrown.
                UpdateWindowsDeviceConnectionStatus(communication, true);
            }
            catch (Exception ex)
            {
                communication.Connected = false;
                UpdateWindowsDeviceConnectionStatus(communication, false);
                DYMOLog.Info(ex.Message);
            }
        }

        /// <summary>
        /// The types are tested in the order listed, and any other type throws ArgumentException.
        /// </summary>
        private void UpdateWindowsDeviceConnectionStatus(BaseLegacyPrinterCommunication communication, bool status)
        {
            switch (communication)
            {
                case LabelWriterLegacyPrinterCommunication lw:
                    {
                        lw.IsConnected = status;
                        break;
                    }
                case BaseWindowsLabelManagerLegacyPrinterCommunication lm:
                    {
                        lm.IsConnected = status;
                        break;
                    }
                case BaseMLPrinterCommunication ml:
                    {
                        ml.IsConnected = status;
                        break;
                    }
                default:
                    throw new ArgumentException("Unknown printer communication type");
            }
        }

        public void UpdateConnectionType(BaseLegacyPrinterCommunication communication)
        {
            // Calls GetCommandProcessor, so classifying creates and caches a processor when none
            // is alive. The guards run top to bottom, so a host flagged as both Ethernet and Wifi
            // counts as Ethernet, and a TCP processor with neither flag falls through to Tcp.
            var legacyPrinter = GetCommandProcessor(communication);
            switch (legacyPrinter)
            {
                case CommandProcessorTCP tcp when tcp.IsEthernetHost:
                    ConnectionType = ConnectionType.Ethernet;
                    break;
                case CommandProcessorTCP tcp when tcp.IsWifiHost:
                    ConnectionType = ConnectionType.Wifi;
                    break;
                case CommandProcessorTCP tcp:
                    ConnectionType = ConnectionType.Tcp;
                    break;
                case CommandProcessorUSB _:
                    ConnectionType = ConnectionType.Usb;
                    break;
                default:
                    ConnectionType = ConnectionType.Unknown;
                    break;
            }
        }

        /// <summary>
        /// Set only by UpdateConnectionType and keeps the result of its last call.
        /// </summary>
        public ConnectionType ConnectionType { get; private set; }

        private readonly Lazy<PrinterCommands.Throttlers.UsbCommandThrottler> _usbCommandThrottler =
            new Lazy<PrinterCommands.Throttlers.UsbCommandThrottler>();

        #endregion
    }
}
