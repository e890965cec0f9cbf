/*
 * Defines value types for SetupAPI device enumeration: a handle to a device information set, the
 * flags that choose which devices it holds, and the records that describe one device and one
 * device interface.
 */
using System;

namespace Windows.Win32.Devices.DeviceAndDriverInstallation
{
    /// <summary>A device information set handle of SetupAPI.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal readonly struct HDEVINFO
    {
        internal readonly IntPtr Value;

        internal HDEVINFO(IntPtr value) => Value = value;

        public static explicit operator HDEVINFO(IntPtr value) => new HDEVINFO(value);
    }

    [Flags]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal enum SETUP_DI_GET_CLASS_DEVS_FLAGS : uint
    {
        /// <summary>
        /// The flags combine: present devices only, listed by device interface class rather than by
        /// setup class.
        /// </summary>
        DIGCF_PRESENT = 0x00000002,
        DIGCF_DEVICEINTERFACE = 0x00000010,
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal struct SP_DEVINFO_DATA
    {
        /// <summary>
        /// cbSize must be set to the struct's size before it is passed, or SetupAPI rejects the
        /// call.
        /// </summary>
        internal uint cbSize;
        internal Guid ClassGuid;
        internal uint DevInst;
        internal nuint Reserved;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal struct SP_DEVICE_INTERFACE_DATA
    {
        internal uint cbSize;
        internal Guid InterfaceClassGuid;
        internal uint Flags;
        internal nuint Reserved;
    }

    /// <summary>The device path follows cbSize in the same allocation.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal struct SP_DEVICE_INTERFACE_DETAIL_DATA_W
    {
        /// <summary>
        /// cbSize holds the size of the fixed part, not the size of the whole buffer that the path
        /// fills.
        /// </summary>
        internal uint cbSize;
        internal VariableLengthInlineArray<char, ushort> DevicePath;
    }
}
