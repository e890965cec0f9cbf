/*
 * Wraps the raw Win32 imports of PInvoke in overloads that take strings, nullable structs and
 * SafeHandles. Each overload pins or copies its arguments to pointers, passes null for an absent
 * optional value and calls the raw import. It then wraps any returned handle in a SafeHandle that
 * owns it. SafeHandle arguments are add-referenced for the duration of the call and released in a
 * finally block.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Windows.Win32.Devices.DeviceAndDriverInstallation;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Printing;
using Windows.Win32.Security;
using Windows.Win32.Storage.FileSystem;

namespace Windows.Win32
{
    /// <summary>
    /// The friendly forms of the imports that the USB code calls: strings, nullable structs and
    /// SafeHandles in place of pointers and raw handles.
    /// </summary>
    internal static partial class PInvoke
    {
        internal static unsafe SetupDiDestroyDeviceInfoListSafeHandle SetupDiGetClassDevs(Guid? ClassGuid, string Enumerator, HWND hwndParent, SETUP_DI_GET_CLASS_DEVS_FLAGS Flags)
        {
            // Using fixed on a null string yields a null pointer, so a null Enumerator reaches
            // SetupAPI as no enumerator.
            fixed (char* EnumeratorLocal = Enumerator)
            {
                // The nullable is copied to a local so its address can be taken; null is passed
                // instead when there is no value.
                Guid ClassGuidLocal = ClassGuid ?? default;
                HDEVINFO __result = SetupDiGetClassDevs(ClassGuid.HasValue ? &ClassGuidLocal : null, EnumeratorLocal, hwndParent, Flags);
                // The returned handle is wrapped as owned whether or not the call succeeded, so
                // the caller checks it before use.
                return new SetupDiDestroyDeviceInfoListSafeHandle(__result.Value, ownsHandle: true);
            }
        }

        internal static unsafe BOOL SetupDiEnumDeviceInterfaces(SafeHandle DeviceInfoSet, SP_DEVINFO_DATA? DeviceInfoData, in Guid InterfaceClassGuid, uint MemberIndex, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData)
        {
            // This records whether DangerousAddRef succeeded, so the finally block releases only a
            // reference that was actually taken.
            bool DeviceInfoSet_addref = false;
            try
            {
                fixed (SP_DEVICE_INTERFACE_DATA* DeviceInterfaceDataLocal = &DeviceInterfaceData)
                fixed (Guid* InterfaceClassGuidLocal = &InterfaceClassGuid)
                {
                    HDEVINFO DeviceInfoSet_local;
                    // The add-ref keeps the set handle from being closed by another thread while
                    // the native call uses its raw value.
                    if (DeviceInfoSet is null) { throw new ArgumentNullException(nameof(DeviceInfoSet)); } else { DeviceInfoSet.DangerousAddRef(ref DeviceInfoSet_addref); DeviceInfoSet_local = (HDEVINFO)DeviceInfoSet.DangerousGetHandle(); }
                    SP_DEVINFO_DATA DeviceInfoDataLocal = DeviceInfoData ?? default;
                    return SetupDiEnumDeviceInterfaces(DeviceInfoSet_local, DeviceInfoData.HasValue ? &DeviceInfoDataLocal : null, InterfaceClassGuidLocal, MemberIndex, DeviceInterfaceDataLocal);
                }
            }
            finally
            {
                if (DeviceInfoSet_addref) { DeviceInfoSet.DangerousRelease(); }
            }
        }

        internal static unsafe BOOL OpenPrinter(PWSTR pPrinterName, out SafeFileHandle phPrinter, PRINTER_DEFAULTSW? pDefault)
        {
            HANDLE phPrinterLocal;
            PRINTER_DEFAULTSW pDefaultLocal = pDefault ?? default;
            // The printer handle is wrapped even when OpenPrinter fails; the returned BOOL tells
            // whether it is valid.
            BOOL __result = OpenPrinter(pPrinterName, &phPrinterLocal, pDefault.HasValue ? &pDefaultLocal : null);
            phPrinter = new SafeFileHandle(phPrinterLocal, ownsHandle: true);
            return __result;
        }

        internal static unsafe SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, FILE_SHARE_MODE dwShareMode, SECURITY_ATTRIBUTES? lpSecurityAttributes, FILE_CREATION_DISPOSITION dwCreationDisposition, FILE_FLAGS_AND_ATTRIBUTES dwFlagsAndAttributes, SafeHandle hTemplateFile)
        {
            bool hTemplateFile_addref = false;
            try
            {
                fixed (char* lpFileNameLocal = lpFileName)
                {
                    SECURITY_ATTRIBUTES lpSecurityAttributesLocal = lpSecurityAttributes ?? default;
                    HANDLE hTemplateFile_local = default;
                    // The template file is optional; without one, a zero handle is passed.
                    if (hTemplateFile is object) { hTemplateFile.DangerousAddRef(ref hTemplateFile_addref); hTemplateFile_local = (HANDLE)hTemplateFile.DangerousGetHandle(); }
                    HANDLE __result = CreateFile(lpFileNameLocal, dwDesiredAccess, dwShareMode, lpSecurityAttributes.HasValue ? &lpSecurityAttributesLocal : null, dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile_local);
                    return new SafeFileHandle(__result, ownsHandle: true);
                }
            }
            finally
            {
                if (hTemplateFile_addref) { hTemplateFile.DangerousRelease(); }
            }
        }
    }
}
