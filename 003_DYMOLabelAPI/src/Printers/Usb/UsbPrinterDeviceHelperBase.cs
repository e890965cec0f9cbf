/*
 * Subclasses report support and create the synchronizer and print device; IsSupportedModel accepts
 * only the DYMO vendor ID with a product ID from USB_PID8 through USB_PID10 or USB_PID116_BOOT.
 */
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Commands.UpdateProtocol;

namespace DYMO.LabelAPI.Printers.Usb;

public abstract class UsbPrinterDeviceHelperBase : IUsbPrinterDeviceHelper
{
    public abstract bool IsSupported();

    public abstract IPrinterSynchronizer CreatePrinterSynchronizer();

    public abstract IUsbPrintDevice CreateUsbPrintDevice();

    protected static bool IsSupportedModel(VID vid, PID pid)
    {
        if (vid != VID.DYMO)
        {
            return false;
        }

        var isSupported = pid is >= PID.USB_PID8 and <= PID.USB_PID10;
        isSupported |= pid == PID.USB_PID116_BOOT;

        return isSupported;
    }
}
