using System;
using System.Linq;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Apple.Shared.BLE;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Printers.Decorators;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Public.Interfaces;
using Foundation;

namespace DYMO.LabelAPI.Mac.PrinterDiscovery
{
    [DYMOExport(typeof(IDeviceDiscoveryAgent))]
    public sealed class MacBLEDeviceDiscoveryAgent : BaseBLEDeviceDiscoveryAgent
    {
        /// <summary>
        /// Uses the shared manager instance, so the handler added in the constructor stays attached
        /// for the process lifetime.
        /// </summary>
        private AppleBLEManager _manager = AppleBLEManager.Instance;

        public MacBLEDeviceDiscoveryAgent()
        {
            _manager.DeviceDiscovered += _manager_DeviceDiscovered;
        }

        protected override async Task StartScanForDevices()
        {
            // Start actual BLE scan
            await  _manager.StartScanningForDevices(PrinterServiceUUIDs.Keys.Select(Guid.Parse));
        }

        protected override void StopScanForDevices()
        {
            // Stop actual BLE scan
            _manager.StopScanningForDevices();
        }

        /// <summary>
        /// Accepts a device only when an advertised service matches a known printer service and a
        /// local name is present.
        /// </summary>
        private void _manager_DeviceDiscovered(object sender, BLEDiscoveredDeviceArgs e)
        {
            string transport = null;

            // Determine which (if any) printer type was actually found.
            var serviceUuids = (e.AdvertisementData[CoreBluetooth.CBAdvertisement.DataServiceUUIDsKey] as NSArray).ToArray<CoreBluetooth.CBUUID>();
            for (int i = 0; i < serviceUuids.Length; i++)
            {
                CoreBluetooth.CBUUID serviceUuid = serviceUuids[i];
                // Matches by substring, since the key must contain the advertised UUID text; the
                // first matching key wins.
                var printerServiceUuid = PrinterServiceUUIDs.Keys.FirstOrDefault(b => b.Contains(serviceUuid.ToString()));

                // Did we find a matching transport printer?
                if (printerServiceUuid != null)
                {
                    // The first advertised service that matches decides the transport.
                    transport = PrinterServiceUUIDs[printerServiceUuid];
                    break;
                }

                // keep looping...
            }

            // Couldn't find the printer transport type by looping
            if (transport == null)
                return;

            // Determine printer that was actually found, and pull out manufacturer data to determine the printer type.
            var deviceName = e.AdvertisementData[CoreBluetooth.CBAdvertisement.DataLocalNameKey]?.ToString();
            // Devices without a usable name are skipped because the name identifies the printer.
            if(string.IsNullOrWhiteSpace(deviceName))
                return;
            var manufacturerData = GetManufacturerData(e);
            
            // Call our wrapper method to store the printer in the discovered list
            DeviceFound(transport, deviceName, manufacturerData,
                () => new LabelManagerBLEPrinterCommunication(deviceName,
                    new LabelManagerBLEPrinterCommunicationDecorator(e.Device),
                    new LabelManagerBLEPrintDecorator(e.Device)));
        }

        /// <summary>
        /// Returns null unless the manufacturer data is exactly 5 bytes long.
        /// </summary>
        private byte[] GetManufacturerData(BLEDiscoveredDeviceArgs args)
        {
            byte[] data = null;

            if (args.AdvertisementData != null &&
                args.AdvertisementData.ContainsKey(CoreBluetooth.CBAdvertisement.DataManufacturerDataKey))
            {
                var manufacturerBytes =
                    (args.AdvertisementData[CoreBluetooth.CBAdvertisement.DataManufacturerDataKey] as NSData)
                    .ToArray();

                if (manufacturerBytes.Length == 5)
                {
                    // Skips the first two bytes and keeps the remaining three.
                    data = manufacturerBytes.Skip(2).ToArray(); // netstandard2.0 has no array ranges
                }
            }

            return data;
        }
    }
}
