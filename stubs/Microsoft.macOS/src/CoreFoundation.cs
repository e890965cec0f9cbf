// Stand-in for CoreFoundation of .NET for macOS: the retained native object and CFString.
// There is no CoreFoundation here: a CFString handle is a block of UTF-16 memory owned by the object.
using System;
using System.Runtime.InteropServices;
using ObjCRuntime;

namespace CoreFoundation
{
    public abstract class NativeObject : DisposableObject
    {
        protected NativeObject() { }

        protected NativeObject(NativeHandle handle, bool owns) : base(handle, owns, true) { }

        protected NativeObject(NativeHandle handle, bool owns, bool verify) : base(handle, owns, verify) { }

        /// <summary>Retain count kept by the object itself (no CFRetain here).</summary>
        protected int RetainCount { get; private set; } = 1;

        public void Retain() { RetainCount++; }

        public void Release() { RetainCount--; }
    }

    public class CFString : NativeObject
    {
        public CFString(string value) : base(Marshal.StringToHGlobalUni(value ?? string.Empty), true) { }

        public static string FromHandle(NativeHandle handle)
        {
            return handle == NativeHandle.Zero ? null : Marshal.PtrToStringUni(handle);
        }

        public override string ToString() => FromHandle(Handle);

        protected override void Dispose(bool disposing)
        {
            if (Owns && Handle != NativeHandle.Zero)
                Marshal.FreeHGlobal(Handle);
            base.Dispose(disposing);
        }
    }
}
