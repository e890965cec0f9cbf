/*
 * Wraps a raw CoreFoundation handle as a NativeObject that takes ownership of it.
 */
using CoreFoundation;
using ObjCRuntime;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.CoreFoundation
{
    public class CFTypeRef : NativeObject
    {
        public CFTypeRef(NativeHandle handle) : base(handle, true)
        {
        }
    }
}
