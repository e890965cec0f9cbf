/*
 * Holds shared IOKit binding constants: the framework path for the imports, the error domain, and
 * the null default allocator.
 */
using ObjCRuntime;

namespace DYMO.LabelAPI.Mac.Printers.IOKit
{
    internal static class IoKit
    {
        public const string IoKitPath = "/System/Library/Frameworks/IOKit.framework/IOKit";

        public const string kIOKitErrorDomain = "com.apple.iokit";

        public static readonly NativeHandle kCFAllocatorDefault = NativeHandle.Zero;
    }
}
