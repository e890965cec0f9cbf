// Stand-in for ObjCRuntime of .NET for macOS: native handles, the disposable handle owner and library paths.
using System;

namespace ObjCRuntime
{
    public readonly struct NativeHandle : IEquatable<NativeHandle>
    {
        public static readonly NativeHandle Zero = default;

        public NativeHandle(nint handle) { Handle = handle; }

        public IntPtr Handle { get; }

        public static implicit operator IntPtr(NativeHandle value) => value.Handle;
        public static implicit operator NativeHandle(IntPtr value) => new NativeHandle(value);
        public static unsafe explicit operator NativeHandle(void* value) => new NativeHandle((IntPtr)value);
        public static unsafe explicit operator void*(NativeHandle value) => (void*)value.Handle;
        public static bool operator ==(NativeHandle left, NativeHandle right) => left.Handle == right.Handle;
        public static bool operator !=(NativeHandle left, NativeHandle right) => left.Handle != right.Handle;
        public static bool operator ==(NativeHandle left, IntPtr right) => left.Handle == right;
        public static bool operator !=(NativeHandle left, IntPtr right) => left.Handle != right;

        public bool Equals(NativeHandle other) => Handle == other.Handle;
        public override bool Equals(object obj) => obj is NativeHandle other && Equals(other);
        public override int GetHashCode() => Handle.GetHashCode();
        public override string ToString() => "0x" + Handle.ToString("x");
    }

    public interface INativeObject
    {
        NativeHandle Handle { get; }
    }

    /// <summary>Owner of a native handle, released by the subclass in Dispose(bool).</summary>
    public abstract class DisposableObject : INativeObject, IDisposable
    {
        protected DisposableObject() { }

        protected DisposableObject(NativeHandle handle, bool owns) : this(handle, owns, true) { }

        protected DisposableObject(NativeHandle handle, bool owns, bool verify)
        {
            if (verify && handle == NativeHandle.Zero)
                throw new Exception("Could not initialize an instance of the type '" + GetType().FullName + "': handle is null.");
            Handle = handle;
            Owns = owns;
        }

        ~DisposableObject() { Dispose(false); }

        public NativeHandle Handle { get; protected set; }

        protected bool Owns { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Handle = NativeHandle.Zero;
        }
    }

    public static class Constants
    {
        public const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
        public const string FoundationLibrary = "/System/Library/Frameworks/Foundation.framework/Foundation";
    }
}
