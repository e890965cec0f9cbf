/*
 * Base for IOKit objects that are released with IOObjectRelease.
 */
using ObjCRuntime;
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit
{
    public class IoNativeObject : DisposableObject
    {
        [DllImport(IoKit.IoKitPath, EntryPoint = "IOObjectRelease")]
        private static extern void IOObjectRelease(NativeHandle obj);

        protected IoNativeObject() { }

        protected IoNativeObject(NativeHandle handle, bool owns) : this(handle, owns, true) { }

        protected IoNativeObject(NativeHandle handle, bool owns, bool verify) : base(handle, owns, verify) { }

        /// <summary>
        /// A zero handle is skipped, so disposing an object that never got a native reference does
        /// nothing native before the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Handle != NativeHandle.Zero)
            {
                IOObjectRelease(Handle);
            }

            base.Dispose(disposing);
        }
    }
}
