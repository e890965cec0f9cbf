/*
 * Searches the local network for printers over mDNS with Zeroconf until discovery is cancelled.
 * StartDiscovery loops: each pass makes a new cancellation source, waits a second, resolves two
 * service types and hands every host with a display name to the private host handler. That handler
 * skips hosts without services or whose name is already known, and turns the rest into printers
 * reached at port 9100. EndDiscovery cancels the current pass's token, and the loop ends through
 * its catch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using Zeroconf;

namespace DYMO.LabelAPI.PrinterDiscovery
{
    /// <summary>
    /// Service is responsible to find all available device based on the network stack using the ZeroConf library.
    /// </summary>
    [DYMOExport(typeof(IDeviceDiscoveryAgent), true)]
    public class NetworkDeviceDiscoveryAgent : BaseDeviceDiscoveryAgent
    {
        #region private members

        /// <summary>
        /// Replaced on every pass of the discovery loop; EndDiscovery cancels whichever source is
        /// current.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        #endregion
        #region public members

        public override EDiscoveryType DiscoveryType => EDiscoveryType.Network;

        protected override string VirtualPrinterName { get { return "LabelWriter 550 Turbo"; } }

        public override string DriverName => "DYMO LabelWriter 550 Turbo";

        #endregion

        public NetworkDeviceDiscoveryAgent()
        {
        }

        /// <summary>
        /// As async void, the caller cannot await this method: it returns at the first await and
        /// the loop continues in the background.
        /// </summary>
        public override async void StartDiscovery()
        {
            var supportedServices = new List<string>
                                            {
                                                "_http._tcp.local.",
                                                "_pdl-datastream._tcp.local."
                                            };

            bool cancelled = false;

            while (!cancelled)
            {
                _cancellationTokenSource = new CancellationTokenSource();

                try
                {
                    // This delay does not take the token, so a cancel during it takes effect at
                    // the following resolve call.
                    await Task.Delay(1000);

                    // Each resolve scans for 3 seconds with up to 2 retries 2000 ms apart, so one
                    // pass can take several seconds.
                    var hosts = await ZeroconfResolver.ResolveAsync(supportedServices,
                                            TimeSpan.FromSeconds(3),
                                            retries: 2,
                                            retryDelayMilliseconds: 2000,
                                            cancellationToken: _cancellationTokenSource.Token);

                    foreach (var host in hosts)
                    {
                        if (!string.IsNullOrEmpty(host.DisplayName))
                        {
                            OnPrinterFound(host);
                        }
                    }
                }
                catch (Exception ex) when (ex is TaskCanceledException || ex is OperationCanceledException || ex is NetworkInformationException)
                {
                    // Cancellation or a NetworkInformationException ends the loop for good;
                    // exceptions of other types are not caught here.
                    cancelled = true;
                }
            }
        }

        public override void EndDiscovery()
        {
            _cancellationTokenSource?.Cancel();
        }

        private void OnPrinterFound(IZeroconfHost host)
        {
            // This private overload takes a Zeroconf host; the inherited one it calls below takes
            // an IPrinter. The duplicate check compares the host's display name with names of
            // printers already found.
            if (host.Services.Count == 0 || FoundPrinters.Any(p => p.Name == host.DisplayName))
                return;

            var discovery = new DiscoverNetworkPrintersHelpers();

            // One host can yield several printers, each built with the host's IP address and
            // reported separately.
            foreach (var printer in discovery.GetDiscoveredPrinters(host))
            {
                var foundPrinter = CreatePrinter(printer.DisplayName, host.IPAddress, printer.DriverName);
                OnPrinterFound(foundPrinter);
            }
        }

        public IPrinter CreatePrinter(string name, string ipAddress, string driverName)
        {
            // The address uses the form "ip;port" with the fixed port 9100.
            var address = $"{ipAddress};{9100}";

            var communication = PrinterCommunicationFactory.GetNetworkPrinterCommunication(name, driverName, address);

            return PrinterFactory.CreatePrinter(name, driverName, communication);
        }
    }
}
