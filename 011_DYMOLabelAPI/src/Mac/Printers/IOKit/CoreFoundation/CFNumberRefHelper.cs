/*
 * Reads an integer out of a CoreFoundation number handle by calling CFNumberGetType and
 * CFNumberGetValue through P/Invoke.
 */
using System.Runtime.InteropServices;
using ObjCRuntime;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.CoreFoundation
{
    public class CFNumberRefHelper
    {
        [DllImport(ObjCRuntime.Constants.CoreFoundationLibrary, EntryPoint = "CFNumberGetValue")]
        private static extern unsafe bool CFNumberGetValue(NativeHandle number, /* CFNumberType */ nint theType, void* value);
        
        [DllImport(ObjCRuntime.Constants.CoreFoundationLibrary, EntryPoint = "CFNumberGetType")]
        private static extern /* CFNumberType */ nint CFNumberGetType(NativeHandle number);

        public static unsafe int GetInt32Value(NativeHandle number, int defaultValue = 0)
        {
            var type = CFNumberGetType(number);
            var result = defaultValue;
            
            // The value is read into result only when the reported type is 3. For any other type,
            // defaultValue is returned untouched; for example, GetInt32Value(h, -1) gives -1.
            if(type == 3)
            {
                CFNumberGetValue(number, type, &result);
                return result;
            }
            
            return result;
        }
    }
}
