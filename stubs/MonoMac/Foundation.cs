// Stand-in for MonoMac.Foundation and MonoMac.ObjCRuntime: the members the Mac host calls.
using System;

namespace MonoMac.Foundation
{
    public class NSObject : IDisposable
    {
        public NSObject() { }
        public NSObject(IntPtr handle) { }
        public NSObject(NSCoder coder) { }
        public virtual void AwakeFromNib() { }
        public void Dispose() { }
    }

    public class NSCoder : NSObject { }
    public class NSNotification : NSObject { }

    public class NSString : NSObject
    {
        readonly string _value;
        /// <summary>
        /// A null string is kept in this stub, where MonoMac throws ArgumentNullException.
        /// </summary>
        public NSString(string value) { _value = value; }
        public static explicit operator NSString(string value) { return new NSString(value); }
        public override string ToString() { return _value; }
    }

    /// <summary>Pools of Objective-C objects: nothing to release here.</summary>
    public class NSAutoreleasePool : NSObject { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute { public RegisterAttribute(string name) { } }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class ExportAttribute : Attribute { public ExportAttribute(string selector) { } }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OutletAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActionAttribute : Attribute { public ActionAttribute(string selector) { } }
}

namespace MonoMac.ObjCRuntime
{
    public static class Dlfcn
    {
        /// <summary>The native libraries are stand-ins here: a handle for any library file that exists.</summary>
        public static IntPtr dlopen(string path, int mode)
        {
            return System.IO.File.Exists(path) ? new IntPtr(1) : IntPtr.Zero;
        }
    }
}

namespace MonoMac.CoreGraphics
{
    public struct CGPoint { }
}
