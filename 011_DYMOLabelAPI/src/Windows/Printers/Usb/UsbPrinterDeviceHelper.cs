/*
 * Finds a named printer among the connected USB printers and offers it to the shared USB code in
 * three forms: a support check, a cross-process lock with a five-second timeout, and an opened
 * print device. Every lookup enumerates the devices again instead of caching them.
 */
using System;
using System.Linq;
using DYMO.LabelAPI.Printers.Usb;
using PrinterCommands = DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Windows.Printers.Usb
{
    internal class UsbPrinterDeviceHelper : UsbPrinterDeviceHelperBase
    {
        private readonly string _printerName;
        private readonly TimeSpan _accessSyncTimeout = TimeSpan.FromSeconds(5);
        public UsbPrinterDeviceHelper(string printerName)
        {
            _printerName = printerName;
        }

        public override bool IsSupported()
        {
            // When nothing matches, the default DeviceInfo is returned, and its null PrintName
            // marks the printer as unsupported.
            return !string.IsNullOrEmpty(GetDeviceInfo().PrintName);
        }

        public override IPrinterSynchronizer CreatePrinterSynchronizer() => new Lw5xxPrinterSynchronizer(_printerName, _accessSyncTimeout);

        public override IUsbPrintDevice CreateUsbPrintDevice()
        {
            var deviceInfo = GetDeviceInfo();
            return new UsbPrintDevice(deviceInfo.PrintDevicePath, (PrinterCommands.PID)deviceInfo.ProductId, (PrinterCommands.VID)deviceInfo.VendorId);
        }

        /// <summary>
        /// The name comparison ignores case, and a device matches only if its model is supported.
        /// </summary>
        private DeviceInfo GetDeviceInfo() =>
            Printers.GetConnectedPrinters().FirstOrDefault(
                x => string.Equals(x.PrintName, _printerName, StringComparison.OrdinalIgnoreCase) &&
                     IsSupportedModel((PrinterCommands.VID)x.VendorId, (PrinterCommands.PID)x.ProductId));
    }
}
