using System;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Graphics.Printing;

namespace DYMO.LabelAPI.Windows.Printers.Usb
{
    public static partial class Printers
    {
        /// <summary>
        /// The local print queue whose PnP device instance id is the given one; null when none is,
        /// or when the spooler's printer list cannot be read.
        /// </summary>
        private static unsafe string GetPrinterNameByDeviceInstanceId(string deviceInstanceId)
        {
            if (deviceInstanceId == null)
            {
                return null;
            }

            // The first call only asks for the buffer size.
            PInvoke.EnumPrinters(PInvoke.PRINTER_ENUM_LOCAL, default, 4, Span<byte>.Empty, out var cbNeeded, out _);
            var buffer = new byte[cbNeeded];
            if (cbNeeded == 0 || !PInvoke.EnumPrinters(PInvoke.PRINTER_ENUM_LOCAL, default, 4, buffer, out cbNeeded, out var count))
            {
                return null;
            }

            fixed (byte* pBuffer = buffer)
            {
                var printerInfos = (PRINTER_INFO_4W*)pBuffer;
                for (var i = 0; i < count; i++)
                {
                    if ((printerInfos[i].Attributes & PInvoke.PRINTER_ATTRIBUTE_LOCAL) != 0 &&
                        IsSameDeviceId(printerInfos[i].pPrinterName, deviceInstanceId))
                    {
                        return printerInfos[i].pPrinterName.ToString();
                    }
                }
            }

            return null;
        }
    }
}
