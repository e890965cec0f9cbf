/*
 * Declares native entry points in the configuration manager, kernel32 file I/O, SetupAPI device
 * enumeration and the print spooler, plus overloads that adapt them to managed types. Each
 * overload pins its spans, out/in/ref arguments and strings with fixed so native code gets stable
 * addresses for the length of the call. For SafeHandle arguments the overloads take a reference
 * with DangerousAddRef before reading the raw handle and drop it in finally, so the handle cannot
 * be closed and reused while the native call runs. Buffer sizes handed to native code come from
 * the span's Length, so callers size a buffer by the span they pass.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using Windows.Win32.Devices.DeviceAndDriverInstallation;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Printing;
using Windows.Win32.Security;
using Windows.Win32.Storage.FileSystem;

namespace Windows.Win32
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static partial class PInvoke
    {
        /// <summary>
        /// Flag for EnumPrinters that limits the enumeration to printers on the local machine.
        /// </summary>
        internal const uint PRINTER_ENUM_LOCAL = 2;
        /// <summary>
        /// Bit tested in a printer's attribute word to tell a local printer from a connection to a
        /// remote one.
        /// </summary>
        internal const uint PRINTER_ATTRIBUTE_LOCAL = 64;
        /// <summary>
        /// Flag for SetFileCompletionNotificationModes: completed I/O no longer signals the file
        /// handle itself, so waits must rely on the event in the overlapped structure.
        /// </summary>
        internal const uint FILE_SKIP_SET_EVENT_ON_HANDLE = 2;

        /// <summary>
        /// Writes the devnode of the parent of dnDevInst through pdnDevInst; success or failure is
        /// reported only through the CONFIGRET result.
        /// </summary>
        [DllImport("CFGMGR32.dll", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe CONFIGRET CM_Get_Parent(uint* pdnDevInst, uint dnDevInst, uint ulFlags);

        /// <summary>
        /// BufferLen is counted in characters, not bytes; CM_Get_Device_ID_Size gives the length to
        /// allocate for.
        /// </summary>
        [DllImport("CFGMGR32.dll", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern CONFIGRET CM_Get_Device_IDW(uint dnDevInst, PWSTR Buffer, uint BufferLen, uint ulFlags);

        [DllImport("CFGMGR32.dll", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe CONFIGRET CM_Get_Device_ID_Size(uint* pulLen, uint dnDevInst, uint ulFlags);

        /// <summary>
        /// SetLastError = true, so after a false result Marshal.GetLastWin32Error returns the
        /// reason.
        /// </summary>
        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern BOOL CloseHandle(HANDLE hObject);

        /// <summary>
        /// Binds to the wide-character export, so lpFileName must point to a UTF-16 string; failure
        /// is reported as an invalid handle value, not as an exception.
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "CreateFileW", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe HANDLE CreateFile(PCWSTR lpFileName, uint dwDesiredAccess, FILE_SHARE_MODE dwShareMode, [Optional] SECURITY_ATTRIBUTES* lpSecurityAttributes, FILE_CREATION_DISPOSITION dwCreationDisposition, FILE_FLAGS_AND_ATTRIBUTES dwFlagsAndAttributes, HANDLE hTemplateFile);

        /// <summary>
        /// With a non-null lpOverlapped on a handle opened for overlapped I/O, a false result can
        /// mean the write is still pending rather than failed; GetOverlappedResult then collects
        /// the byte count.
        /// </summary>
        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe BOOL WriteFile(HANDLE hFile, [Optional] byte* lpBuffer, uint nNumberOfBytesToWrite, [Optional] uint* lpNumberOfBytesWritten, [Optional] NativeOverlapped* lpOverlapped);

        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe BOOL ReadFile(HANDLE hFile, [Optional] byte* lpBuffer, uint nNumberOfBytesToRead, [Optional] uint* lpNumberOfBytesRead, [Optional] NativeOverlapped* lpOverlapped);

        /// <summary>
        /// bWait set to true blocks until the operation on lpOverlapped finishes; set to false it
        /// returns at once and reports an incomplete operation through the last error.
        /// </summary>
        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe BOOL GetOverlappedResult(HANDLE hFile, NativeOverlapped* lpOverlapped, uint* lpNumberOfBytesTransferred, BOOL bWait);

        /// <summary>
        /// Cancels pending I/O that the calling thread issued on this handle.
        /// </summary>
        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern BOOL CancelIo(HANDLE hFile);

        /// <summary>
        /// Marked for a later OS version than the other file functions, so callers targeting older
        /// systems must guard the call.
        /// </summary>
        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows6.0.6000")]
        internal static extern BOOL SetFileCompletionNotificationModes(HANDLE FileHandle, byte Flags);

        [DllImport("SETUPAPI.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern BOOL SetupDiDestroyDeviceInfoList(HDEVINFO DeviceInfoSet);

        /// <summary>
        /// The returned HDEVINFO set must be released with SetupDiDestroyDeviceInfoList once
        /// enumeration is done.
        /// </summary>
        [DllImport("SETUPAPI.dll", EntryPoint = "SetupDiGetClassDevsW", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe HDEVINFO SetupDiGetClassDevs([Optional] Guid* ClassGuid, PCWSTR Enumerator, HWND hwndParent, SETUP_DI_GET_CLASS_DEVS_FLAGS Flags);

        /// <summary>
        /// Called with MemberIndex counting up from zero; a false result ends the loop. The caller
        /// must set cbSize in DeviceInterfaceData before the call.
        /// </summary>
        [DllImport("SETUPAPI.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe BOOL SetupDiEnumDeviceInterfaces(HDEVINFO DeviceInfoSet, [Optional] SP_DEVINFO_DATA* DeviceInfoData, Guid* InterfaceClassGuid, uint MemberIndex, SP_DEVICE_INTERFACE_DATA* DeviceInterfaceData);

        /// <summary>
        /// Used in two calls: first with a null detail pointer and size zero to learn RequiredSize,
        /// then with a buffer of that many bytes.
        /// </summary>
        [DllImport("SETUPAPI.dll", EntryPoint = "SetupDiGetDeviceInterfaceDetailW", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe BOOL SetupDiGetDeviceInterfaceDetail(HDEVINFO DeviceInfoSet, SP_DEVICE_INTERFACE_DATA* DeviceInterfaceData, [Optional] SP_DEVICE_INTERFACE_DETAIL_DATA_W* DeviceInterfaceDetailData, uint DeviceInterfaceDetailDataSize, [Optional] uint* RequiredSize, [Optional] SP_DEVINFO_DATA* DeviceInfoData);

        [DllImport("SETUPAPI.dll", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe BOOL SetupDiEnumDeviceInfo(HDEVINFO DeviceInfoSet, uint MemberIndex, SP_DEVINFO_DATA* DeviceInfoData);

        /// <summary>
        /// Used in two calls: a null buffer makes it fail and write the needed byte count to
        /// pcbNeeded; a second call with that size fills the buffer and sets pcReturned to the
        /// number of entries at the given Level.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumPrintersW", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe BOOL EnumPrinters(uint Flags, PWSTR Name, uint Level, [Optional] byte* pPrinterEnum, uint cbBuf, uint* pcbNeeded, uint* pcReturned);

        /// <summary>
        /// On success writes a printer handle to phPrinter that must later be passed to
        /// ClosePrinter.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe BOOL OpenPrinter(PWSTR pPrinterName, HANDLE* phPrinter, [Optional] PRINTER_DEFAULTSW* pDefault);

        [DllImport("winspool.drv", ExactSpelling = true, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL ClosePrinter(HANDLE hPrinter);

        /// <summary>
        /// No SetLastError here, since this function returns its Win32 status code directly as the
        /// uint result.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "GetPrinterDataExW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe uint GetPrinterDataEx(HANDLE hPrinter, PCWSTR pKeyName, PCWSTR pValueName, [Optional] uint* pType, [Optional] byte* pData, uint nSize, uint* pcbNeeded);

        /// <summary>
        /// Lets callers use an out variable instead of a raw pointer; the fixed block below pins it
        /// for the call.
        /// </summary>
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe CONFIGRET CM_Get_Parent(out uint pdnDevInst, uint dnDevInst, uint ulFlags)
        {
            fixed (uint* pdnDevInstLocal = &pdnDevInst)
            {
                return CM_Get_Parent(pdnDevInstLocal, dnDevInst, ulFlags);
            }
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe CONFIGRET CM_Get_Device_IDW(uint dnDevInst, Span<char> Buffer, uint ulFlags)
        {
            // Pinning an empty span yields a null pointer, so an empty Buffer reaches native code
            // as null with length zero.
            fixed (char* BufferLocal = Buffer)
            {
                return CM_Get_Device_IDW(dnDevInst, (PWSTR)BufferLocal, (uint)Buffer.Length, ulFlags);
            }
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe CONFIGRET CM_Get_Device_ID_Size(out uint pulLen, uint dnDevInst, uint ulFlags)
        {
            fixed (uint* pulLenLocal = &pulLen)
            {
                return CM_Get_Device_ID_Size(pulLenLocal, dnDevInst, ulFlags);
            }
        }

        /// <summary>
        /// Takes the buffer as a span so that both the pointer and nNumberOfBytesToWrite come from
        /// one value and cannot disagree.
        /// </summary>
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe BOOL WriteFile(SafeHandle hFile, ReadOnlySpan<byte> lpBuffer, uint* lpNumberOfBytesWritten, NativeOverlapped* lpOverlapped)
        {
            // Records whether DangerousAddRef succeeded, so finally releases only a reference that
            // was actually taken.
            bool hFile_addref = false;
            try
            {
                fixed (byte* lpBufferLocal = lpBuffer)
                {
                    HANDLE hFile_local;
                    // DangerousAddRef throws if the handle is already closed; after it succeeds
                    // the raw value stays valid until the matching release.
                    if (hFile is null) { throw new ArgumentNullException(nameof(hFile)); } else { hFile.DangerousAddRef(ref hFile_addref); hFile_local = (HANDLE)hFile.DangerousGetHandle(); }
                    return WriteFile(hFile_local, lpBufferLocal, (uint)lpBuffer.Length, lpNumberOfBytesWritten, lpOverlapped);
                }
            }
            finally
            {
                // Runs even when the native call or AddRef throws, keeping the SafeHandle
                // reference count balanced.
                if (hFile_addref) { hFile.DangerousRelease(); }
            }
        }

        /// <summary>
        /// The span's length becomes nNumberOfBytesToRead, so the native side never writes past the
        /// end of the buffer.
        /// </summary>
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe BOOL ReadFile(SafeHandle hFile, Span<byte> lpBuffer, uint* lpNumberOfBytesRead, NativeOverlapped* lpOverlapped)
        {
            bool hFile_addref = false;
            try
            {
                fixed (byte* lpBufferLocal = lpBuffer)
                {
                    HANDLE hFile_local;
                    if (hFile is null) { throw new ArgumentNullException(nameof(hFile)); } else { hFile.DangerousAddRef(ref hFile_addref); hFile_local = (HANDLE)hFile.DangerousGetHandle(); }
                    return ReadFile(hFile_local, lpBufferLocal, (uint)lpBuffer.Length, lpNumberOfBytesRead, lpOverlapped);
                }
            }
            finally
            {
                if (hFile_addref) { hFile.DangerousRelease(); }
            }
        }

        /// <summary>
        /// The overlapped structure is passed by reference and pinned, so native code gets the
        /// address of the caller's own variable; that must be the same structure that started the
        /// read or write.
        /// </summary>
        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe BOOL GetOverlappedResult(SafeHandle hFile, in NativeOverlapped lpOverlapped, out uint lpNumberOfBytesTransferred, BOOL bWait)
        {
            bool hFile_addref = false;
            try
            {
                // Both pointers are pinned together for the single native call; they are released
                // as soon as the call returns.
                fixed (uint* lpNumberOfBytesTransferredLocal = &lpNumberOfBytesTransferred)
                fixed (NativeOverlapped* lpOverlappedLocal = &lpOverlapped)
                {
                    HANDLE hFile_local;
                    if (hFile is null) { throw new ArgumentNullException(nameof(hFile)); } else { hFile.DangerousAddRef(ref hFile_addref); hFile_local = (HANDLE)hFile.DangerousGetHandle(); }
                    return GetOverlappedResult(hFile_local, lpOverlappedLocal, lpNumberOfBytesTransferredLocal, bWait);
                }
            }
            finally
            {
                if (hFile_addref) { hFile.DangerousRelease(); }
            }
        }

        /// <summary>
        /// No buffers are involved, so the only work here is holding a handle reference across the
        /// call.
        /// </summary>
        [SupportedOSPlatform("windows5.1.2600")]
        internal static BOOL CancelIo(SafeHandle hFile)
        {
            bool hFile_addref = false;
            try
            {
                HANDLE hFile_local;
                if (hFile is null) { throw new ArgumentNullException(nameof(hFile)); } else { hFile.DangerousAddRef(ref hFile_addref); hFile_local = (HANDLE)hFile.DangerousGetHandle(); }
                return CancelIo(hFile_local);
            }
            finally
            {
                if (hFile_addref) { hFile.DangerousRelease(); }
            }
        }

        /// <summary>
        /// Same reference handling as the other wrappers; Flags passes through unchanged as a byte.
        /// </summary>
        [SupportedOSPlatform("windows6.0.6000")]
        internal static BOOL SetFileCompletionNotificationModes(SafeHandle FileHandle, byte Flags)
        {
            bool FileHandle_addref = false;
            try
            {
                HANDLE FileHandle_local;
                if (FileHandle is null) { throw new ArgumentNullException(nameof(FileHandle)); } else { FileHandle.DangerousAddRef(ref FileHandle_addref); FileHandle_local = (HANDLE)FileHandle.DangerousGetHandle(); }
                return SetFileCompletionNotificationModes(FileHandle_local, Flags);
            }
            finally
            {
                if (FileHandle_addref) { FileHandle.DangerousRelease(); }
            }
        }

        /// <summary>
        /// Only DeviceInterfaceData and the handle are adapted; the detail, size and info pointers
        /// pass through untouched, so the null-buffer sizing call still works through this
        /// overload.
        /// </summary>
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL SetupDiGetDeviceInterfaceDetail(SafeHandle DeviceInfoSet, in SP_DEVICE_INTERFACE_DATA DeviceInterfaceData, SP_DEVICE_INTERFACE_DETAIL_DATA_W* DeviceInterfaceDetailData, uint DeviceInterfaceDetailDataSize, uint* RequiredSize, SP_DEVINFO_DATA* DeviceInfoData)
        {
            bool DeviceInfoSet_addref = false;
            try
            {
                fixed (SP_DEVICE_INTERFACE_DATA* DeviceInterfaceDataLocal = &DeviceInterfaceData)
                {
                    HDEVINFO DeviceInfoSet_local;
                    if (DeviceInfoSet is null) { throw new ArgumentNullException(nameof(DeviceInfoSet)); } else { DeviceInfoSet.DangerousAddRef(ref DeviceInfoSet_addref); DeviceInfoSet_local = (HDEVINFO)DeviceInfoSet.DangerousGetHandle(); }
                    return SetupDiGetDeviceInterfaceDetail(DeviceInfoSet_local, DeviceInterfaceDataLocal, DeviceInterfaceDetailData, DeviceInterfaceDetailDataSize, RequiredSize, DeviceInfoData);
                }
            }
            finally
            {
                if (DeviceInfoSet_addref) { DeviceInfoSet.DangerousRelease(); }
            }
        }

        /// <summary>
        /// DeviceInfoData is passed by ref, so the caller's cbSize goes in and the filled structure
        /// comes back in the same variable.
        /// </summary>
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL SetupDiEnumDeviceInfo(SafeHandle DeviceInfoSet, uint MemberIndex, ref SP_DEVINFO_DATA DeviceInfoData)
        {
            bool DeviceInfoSet_addref = false;
            try
            {
                fixed (SP_DEVINFO_DATA* DeviceInfoDataLocal = &DeviceInfoData)
                {
                    HDEVINFO DeviceInfoSet_local;
                    if (DeviceInfoSet is null) { throw new ArgumentNullException(nameof(DeviceInfoSet)); } else { DeviceInfoSet.DangerousAddRef(ref DeviceInfoSet_addref); DeviceInfoSet_local = (HDEVINFO)DeviceInfoSet.DangerousGetHandle(); }
                    return SetupDiEnumDeviceInfo(DeviceInfoSet_local, MemberIndex, DeviceInfoDataLocal);
                }
            }
            finally
            {
                if (DeviceInfoSet_addref) { DeviceInfoSet.DangerousRelease(); }
            }
        }

        /// <summary>
        /// cbBuf is taken from the span length. An empty span gives a null buffer and zero, which
        /// is the sizing call: for example, if it reports pcbNeeded = 1200, a second call with a
        /// 1200-byte span returns the entries.
        /// </summary>
        internal static unsafe BOOL EnumPrinters(uint Flags, PWSTR Name, uint Level, Span<byte> pPrinterEnum, out uint pcbNeeded, out uint pcReturned)
        {
            fixed (uint* pcReturnedLocal = &pcReturned)
            fixed (uint* pcbNeededLocal = &pcbNeeded)
            fixed (byte* pPrinterEnumLocal = pPrinterEnum)
            {
                // All three pins stay in place only for this call, so the returned bytes must be
                // read from the caller's span, not from the pointers.
                return EnumPrinters(Flags, Name, Level, pPrinterEnumLocal, (uint)pPrinterEnum.Length, pcbNeededLocal, pcReturnedLocal);
            }
        }

        /// <summary>Calls the <c>ClosePrinter</c> function.</summary>
        /// <param name="hPrinter">The hPrinter.</param>
        /// <returns>The BOOL.</returns>
        internal static BOOL ClosePrinter(SafeHandle hPrinter)
        {
            bool hPrinter_addref = false;
            try
            {
                global::Windows.Win32.Foundation.HANDLE hPrinter_local;
                if (hPrinter is null) { throw new global::System.ArgumentNullException(nameof(hPrinter)); } else { hPrinter.DangerousAddRef(ref hPrinter_addref); hPrinter_local = (global::Windows.Win32.Foundation.HANDLE)hPrinter.DangerousGetHandle(); }
                // The native result passes back unchanged; the SafeHandle itself is not marked
                // closed here.
                BOOL __result = ClosePrinter(hPrinter_local);
                return __result;
            }
            finally
            {
                if (hPrinter_addref) { hPrinter.DangerousRelease(); }
            }
        }

        /// <summary>
        /// Returns the spooler's status code rather than setting the last error; when pData is too
        /// small the code reports it and pcbNeeded holds the required size.
        /// </summary>
        internal static unsafe uint GetPrinterDataEx(SafeHandle hPrinter, string pKeyName, string pValueName, uint* pType, Span<byte> pData, out uint pcbNeeded)
        {
            bool hPrinter_addref = false;
            try
            {
                // Pinning a string gives a pointer to its characters, which .NET keeps
                // null-terminated in memory, so it can be passed straight on as PCWSTR.
                fixed (uint* pcbNeededLocal = &pcbNeeded)
                fixed (byte* pDataLocal = pData)
                fixed (char* pValueNameLocal = pValueName)
                fixed (char* pKeyNameLocal = pKeyName)
                {
                    HANDLE hPrinter_local;
                    if (hPrinter is null) { throw new ArgumentNullException(nameof(hPrinter)); } else { hPrinter.DangerousAddRef(ref hPrinter_addref); hPrinter_local = (HANDLE)hPrinter.DangerousGetHandle(); }
                    return GetPrinterDataEx(hPrinter_local, (PCWSTR)pKeyNameLocal, (PCWSTR)pValueNameLocal, pType, pDataLocal, (uint)pData.Length, pcbNeededLocal);
                }
            }
            finally
            {
                if (hPrinter_addref) { hPrinter.DangerousRelease(); }
            }
        }

        /// <summary>
        /// Declared static readonly because a Guid cannot be a C# constant; it is built once when
        /// the class is initialized.
        /// </summary>
        internal static readonly Guid GUID_DEVINTERFACE_USBPRINT = new Guid(0x28d78fad, (short)0x5a12, (short)0x11d1, 0xae, 0x5b, 0x00, 0x00, 0xf8, 0x03, 0xa8, 0xc2);

        /// <summary>
        /// Uses the unsigned Guid constructor overload; the field values are the standard ones for
        /// this device class.
        /// </summary>
        internal static readonly Guid GUID_DEVCLASS_PRINTER = new Guid(0x4d36e979u, (ushort)0xe325, (ushort)0x11ce, 0xbf, 0xc1, 0x08, 0x00, 0x2b, 0xe1, 0x03, 0x18);
    }
}
