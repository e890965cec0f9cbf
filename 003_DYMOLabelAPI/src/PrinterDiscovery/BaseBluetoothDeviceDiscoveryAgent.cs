/*
 * Reports each paired Bluetooth device as a printer. StartDiscovery asks the subclass for paired
 * device names, builds a communication channel for each with a fresh CP protocol instance under
 * the fixed MobileLabeler driver name, and passes the created printer to OnPrinterFound. Discovery
 * finishes inside StartDiscovery, so EndDiscovery has nothing to stop.
 */
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Resources.Localization;

namespace DYMO.LabelAPI.PrinterDiscovery
{
    public abstract class BaseBluetoothDeviceDiscoveryAgent<CP> : BaseDeviceDiscoveryAgent where CP : ICommunicationsProtocol, new()
    {
        public override EDiscoveryType DiscoveryType => EDiscoveryType.Bluetooth;
        protected override string VirtualPrinterName => PrinterStatusLoc.MLVirtualName;
        
        public override string DriverName => "DYMO MobileLabeler";

        protected abstract IEnumerable<string> GetPairedDevicesCollection();

        public override void StartDiscovery()
        {
            foreach (var deviceName in GetPairedDevicesCollection())
            {
                // The new() constraint on CP lets each device get its own protocol object.
                var printerCommunication = PrinterCommunicationFactory.GetPrinterCommunication(deviceName, "DYMO MobileLabeler", new CP());
                OnPrinterFound(PrinterFactory.CreatePrinter(deviceName, "DYMO MobileLabeler", printerCommunication));
            }
        }

        public override void EndDiscovery()
        {
        }
    }
}
