/*
 * Turns the services that one Zeroconf host advertises into printer records. It keeps only
 * services of the PDL data-stream TCP type whose first property set reports a model listed in
 * SupportingNetworkPrinterDrivers. GetDriverName maps the model string back to a driver name, and
 * a record is added only when that lookup succeeds, so every returned DiscoveredNetworkPrinter has
 * IsDymoPrinter true. Each record takes its display name from the host and its port from the
 * matching service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using Zeroconf;

namespace DYMO.LabelAPI.Helpers
{
    [DYMOExport(typeof(IDiscoverNetworkPrintersHelpers), true)]
    public class DiscoverNetworkPrintersHelpers : IDiscoverNetworkPrintersHelpers
    {
        private const string SvcName = "_pdl-datastream._tcp.local.";

        /// <summary>
        /// Keys are driver names and values are the model strings matched against a printer's
        /// usb_MDL property; lookups go from value to key.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> SupportingNetworkPrinterDrivers
            = new Dictionary<string, string>
            {
                { "DYMO LabelManager Wireless PnP", "LabelManager Wireless PnP" },
                { "DYMO LabelWriter Wireless", "LabelWriter Wireless" },
                { "DYMO LabelWriter 5XL", "LabelWriter 5XL" },
                { "DYMO LabelWriter 550 Turbo", "LabelWriter 550 Turbo" },
                { "DYMO LabelWriter 550 Twin Turbo", "LabelWriter 550 Twin Turbo" },
                { "DYMO LabelWriter 550 Pro", "LabelWriter 550 Pro" },
                { "DYMO LabelWriter 5XL Pro", "LabelWriter 5XL Pro" },
                { "DYMO LabelWriter 550 Twin Pro", "LabelWriter 550 Twin Pro" }
            };

        public List<DiscoveredNetworkPrinter> GetDiscoveredPrinters(IZeroconfHost host)
        {
            var networkPrinters = new List<DiscoveredNetworkPrinter>();
            try
            {
                foreach (var service in host.Services)
                {
                    // This is a substring match on the service key. Services with no property sets
                    // are skipped before Properties[0] is read.
                    if (service.Key.Contains(SvcName) && service.Value.Properties.Any())
                    {
                        // Only the first property set is consulted. If it lacks usb_MDL, the
                        // indexer throws KeyNotFoundException, which ends the whole loop: printers
                        // already collected are returned and later services are not examined.
                        var driverName = GetDriverName(service.Value.Properties[0]["usb_MDL"]);
                        if (!string.IsNullOrEmpty(driverName))
                        {
                            networkPrinters.Add(new DiscoveredNetworkPrinter
                            {
                                DisplayName = host.DisplayName,
                                Model = service.Value.Properties[0]["usb_MDL"],
                                Port = service.Value.Port,
                                DriverName = driverName
                            });
                        }
                    }
                }
            }
            catch (KeyNotFoundException)
            {
                DYMOLog.Info("the host is not a dymo printer");
            }
            return networkPrinters;
        }

        public string GetDriverName(string modelName)
        {
            // The match on the model value ignores case, so "labelwriter 5xl" returns "DYMO
            // LabelWriter 5XL". With no match, FirstOrDefault yields a default pair whose Key is
            // null, so null means the model is unsupported.
            return SupportingNetworkPrinterDrivers.FirstOrDefault(
                d => string.Equals(modelName, d.Value, StringComparison.OrdinalIgnoreCase)).Key;
        }
    }

    public class DiscoveredNetworkPrinter
    {
        /// <summary>
        /// Display name of the discovered host.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Model name.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        ///  Port number.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Check if the printer returns a printer name, and that might imply that this is a DYMO printer.
        /// </summary>
        public bool IsDymoPrinter => !string.IsNullOrEmpty(DriverName);

        /// <summary>
        /// Driver name that Is returned from the helper.
        /// </summary>
        public string DriverName { get; set; }
    }
}
