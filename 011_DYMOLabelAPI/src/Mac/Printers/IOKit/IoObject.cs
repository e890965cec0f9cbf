/*
 * Represents an IOKit registry entry and reads its properties into CoreFoundation wrappers.
 */
using System.Runtime.InteropServices;
using CoreFoundation;
using DYMO.LabelAPI.Mac.Printers.IOKit.CoreFoundation;
using ObjCRuntime;

namespace DYMO.LabelAPI.Mac.Printers.IOKit
{
    public class IoObject : IoNativeObject
    {
        internal IoObject(NativeHandle handle) : base(handle, true) { }

        [DllImport(IoKit.IoKitPath, EntryPoint = "IORegistryEntryCreateCFProperty")]
        protected static extern NativeHandle IORegistryEntryCreateCFProperty(
            NativeHandle entry,
            NativeHandle key,
            NativeHandle allocator,
            uint options);

        /// <summary>
        /// IORegistryEntryCreateCFProperty follows the Create rule and returns a retained object,
        /// so callers must dispose the returned CFTypeRef, as IoUsbDevice does with using. A
        /// missing property yields null, not a wrapper around zero. Options 0 reads only this
        /// entry's own property.
        /// </summary>
        protected CFTypeRef GetProperty(string key)
        {
            using (var cfString = new CFString(key))
            {
                var property = IORegistryEntryCreateCFProperty(Handle, cfString.Handle, IoKit.kCFAllocatorDefault, 0);
                return property == NativeHandle.Zero
                    ? null
                    : new CFTypeRef(property);
            }
        }
    }
}
