/*
 * Makes an owned CoreFoundation UUID from a Guid or a string, by way of a CFString.
 */
using CoreFoundation;
using System;
using System.Runtime.InteropServices;
using ObjCRuntime;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.CoreFoundation
{
    public class CFUUID : NativeObject
    {
        [DllImport(ObjCRuntime.Constants.CoreFoundationLibrary, EntryPoint = "CFUUIDCreateFromString")]
        private static extern /* CFUUIDRef */ IntPtr CFUUIDCreateFromString(NativeHandle alloc /* CFAllocatorRef */, NativeHandle uuidString /* CFStringRef */);

        [DllImport(ObjCRuntime.Constants.CoreFoundationLibrary, EntryPoint = "CFUUIDGetUUIDBytes")]
        public static extern CFUUIDBytes CFUUIDGetUUIDBytes(/* CFUUIDRef */ IntPtr uuidRef);

        private CFString _guidStr;
        
        /// <summary>
        /// The "D" format gives the 36-character hyphenated form that CFUUIDCreateFromString
        /// parses.
        /// </summary>
        public CFUUID(Guid guid) : this(guid.ToString("D")) { }
        
        public CFUUID(string guid) : this(new CFString(guid))
        {
        }

        internal CFUUID(CFString guid) : base(
            CFUUIDCreateFromString(NativeHandle.Zero, guid.Handle), true)
        {
            // The CFString is kept so it can be disposed together with the UUID.
            _guidStr = guid;
        }

        public CFUUIDBytes GetBytes()
        {
            // Copies the UUID's 16 bytes into a CFUUIDBytes value.
            return CFUUIDGetUUIDBytes(Handle);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            
            _guidStr?.Dispose();
            _guidStr = null;
        }
    }
}
