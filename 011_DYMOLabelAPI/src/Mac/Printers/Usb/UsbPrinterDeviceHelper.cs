/*
 * Locates the Mac USB device behind a printer object and builds the USB objects the shared printer
 * code needs. Each public method runs a new registry scan through GetIoUsbDevice, and the found
 * device is disposed when the method returns.
 */
using DYMO.LabelAPI.Mac.Printers.IOKit;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Printers.Usb;
using System;

namespace DYMO.LabelAPI.Mac.Printers.Usb
{
    internal class UsbPrinterDeviceHelper : UsbPrinterDeviceHelperBase
    {
        #region Private Fields

        private readonly MacPrinter _printer;

        /// <summary>
        /// Passed to each synchronizer as its access timeout.
        /// </summary>
        private readonly TimeSpan _accessSyncTimeout = TimeSpan.FromSeconds(1);

        #endregion Private Fields

        #region Public Constructors

        public UsbPrinterDeviceHelper(MacPrinter printer)
        {
            _printer = printer;
        }

        #endregion Public Constructors

        #region Public Methods

        public override bool IsSupported()
        {
            // Support means a matching, supported device is attached right now, so the answer
            // changes as devices are plugged in or removed.
            using (var ioUsbDevice = GetIoUsbDevice())
            {
                return ioUsbDevice != null;
            }
        }

        public override IPrinterSynchronizer CreatePrinterSynchronizer()
        {
            using (var ioUsbDevice = GetIoUsbDevice())
            {
                // The synchronizer is keyed by the device serial number.
                return ioUsbDevice == null
                    ? null
                    : new DymoMacPrinterSynchronizer(ioUsbDevice.GetSerialNumber(), _accessSyncTimeout);
            }
        }

        public override IUsbPrintDevice CreateUsbPrintDevice()
        {
            try
            {
                using (var ioUsbDevice = GetIoUsbDevice())
                {
                    if (ioUsbDevice == null) return null;
                    // The registry IDs are cast to the printer command enums. Only
                    // NSErrorException is caught, logged and turned into null, and other
                    // exceptions reach the caller.
                    return new UsbPrintDevice(ioUsbDevice, (PrinterCommands.PID)ioUsbDevice.GetProductId(), (PrinterCommands.VID)ioUsbDevice.GetVendorId());
                }
            }
            catch (Foundation.NSErrorException e)
            {
                CrossPlatform.Common.DYMOLog.Error(e);
                return null;
            }
        }

        #endregion Public Methods

        #region Private Methods

        private IoUsbDevice GetIoUsbDevice()
        {
            using (var matching = new IoUsbDeviceServiceMatching())
            {
                // A device matches only when all three tests pass: the product name equals the
                // printer's model name, the URI ends with "serial=" plus the device serial without
                // regard to case (for example, a URI ending "serial=ab12" matches serial "AB12"),
                // and the VID/PID pair passes IsSupportedModel. The found device outlives the
                // disposed matching object.
                return matching.Find(device =>
                    device.GetUsbProductName() == _printer.modelName
                    && _printer.uri.EndsWith(
                        $"serial={device.GetSerialNumber()}",
                        StringComparison.InvariantCultureIgnoreCase)
                    && IsSupportedModel((PrinterCommands.VID)device.GetVendorId(), (PrinterCommands.PID)device.GetProductId()));
            }
        }

        #endregion Private Methods
    }
}
