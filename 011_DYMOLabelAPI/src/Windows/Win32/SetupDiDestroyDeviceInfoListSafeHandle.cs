using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics.CodeAnalysis;
using static Windows.Win32.PInvoke;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Printing;
using Windows.Win32.Storage.FileSystem;
using Windows.Win32.Devices.DeviceAndDriverInstallation;

namespace Windows.Win32
{
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal class SetupDiDestroyDeviceInfoListSafeHandle : SafeHandle
    {
        internal SetupDiDestroyDeviceInfoListSafeHandle() : base(INVALID_HANDLE_VALUE, ownsHandle: true)
        {
        }

        internal SetupDiDestroyDeviceInfoListSafeHandle(IntPtr preexistingHandle, bool ownsHandle = true) :
            base(INVALID_HANDLE_VALUE, ownsHandle) => SetHandle(preexistingHandle);

        public override bool IsInvalid => handle.ToInt64() == -1 || handle.ToInt64() == 0;

        protected override bool ReleaseHandle() => SetupDiDestroyDeviceInfoList((HDEVINFO)handle);

        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
    }
}
