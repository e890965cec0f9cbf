/*
 * Represents a matched USB device registry entry. It reads identifying registry properties and
 * opens the device's user client plug-in, from which IoCfPluginInterface.QueryInterface gives the
 * device interface wrapper.
 */
using System;
using CoreFoundation;
using DYMO.LabelAPI.Mac.Printers.IOKit.CoreFoundation;
using DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceWrappers;
using ObjCRuntime;

namespace DYMO.LabelAPI.Mac.Printers.IOKit
{
    public class IoUsbDevice : IoObject
    {
        internal IoUsbDevice(NativeHandle handle) : base(handle)
        {
        }

        /// <summary>
        /// These are the IOKit registry keys of a USB device node. The first two hold CFStrings and
        /// the ID keys hold CFNumbers.
        /// </summary>
        private const string kUSBProductString = "USB Product Name";
        private const string kUSBSerialNumberString = "USB Serial Number";
        private const string kUSBVendorID = "idVendor";
        private const string kUSBProductID = "idProduct";

        public string GetUsbProductName()
        {
            // A missing property gives an empty string, so equality checks in callers compare
            // against empty text instead of getting null.
            using (var ptr = GetProperty(kUSBProductString))
                return ptr == null
                    ? string.Empty
                    : CFString.FromHandle(ptr.Handle);
        }

        public string GetSerialNumber()
        {
            using (var ptr = GetProperty(kUSBSerialNumberString))
                return ptr == null
                    ? string.Empty
                    : CFString.FromHandle(ptr.Handle);
        }

        public int GetVendorId()
        {
            // A missing ID reads as 0. Callers cast it to their VID/PID enums, so 0 reaches
            // IsSupportedModel as an ordinary value.
            using (var ptr = GetProperty(kUSBVendorID))
                return ptr == null
                    ? 0
                    : CFNumberRefHelper.GetInt32Value(ptr.Handle);
        }

        public int GetProductId()
        {
            using (var ptr = GetProperty(kUSBProductID))
                return ptr == null
                    ? 0
                    : CFNumberRefHelper.GetInt32Value(ptr.Handle);
        }

        private static readonly Guid kIOUSBDeviceUserClientTypeID = new Guid("9DC7B780-9EC0-11D4-A54F-000A27052861");

        /// <summary>
        /// Each property read creates a new plug-in interface, and the caller owns and must dispose
        /// each one.
        /// </summary>
        public IoCfPluginInterface IoCfPluginInterface => new IoCfPluginInterface(this, kIOUSBDeviceUserClientTypeID);
    }
}
