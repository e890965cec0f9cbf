using DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceWrappers;
using ObjCRuntime;
using System;

namespace DYMO.LabelAPI.Mac.Printers.IOKit
{
    public class IoUsbInterface : IoObject
    {
        internal IoUsbInterface(NativeHandle handle) : base(handle)
        {
        }

        /// <summary>
        /// Plug-in type that selects the user client for a USB interface.
        /// </summary>
        private readonly Guid kIOUSBInterfaceUserClientTypeID = new Guid("2d9786c6-9ef3-11d4-ad51-000a27052861");

        /// <summary>
        /// Each access creates a new plug-in interface that the caller must dispose.
        /// </summary>
        public IoCfPluginInterface IoCfPluginInterface => new IoCfPluginInterface(this, kIOUSBInterfaceUserClientTypeID);
    }
}
