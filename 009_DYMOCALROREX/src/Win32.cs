/*
 * Declares P/Invoke entry points from user32 and kernel32 along with the Windows values used for
 * window messages, clipboard-viewer chaining, power notifications and shared memory mappings.
 * SuppressUnmanagedCodeSecurity removes the runtime's security stack walk on each of these calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace DYMO.CALROREX
{
    [SuppressUnmanagedCodeSecurity]
    public class Win32
    {
        /// <summary>
        /// CharSet.Auto binds to the Unicode (W) entry point on current Windows.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32.dll")]
        public static extern bool OpenIcon(IntPtr hWnd);

		[DllImport("User32.dll")]
		public static extern int SetClipboardViewer(int hWndNewViewer);

		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

        [DllImport("Kernel32")]
        public static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr pAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string pName);

        [DllImport("Kernel32")]
        public static extern IntPtr OpenFileMapping(uint dwDesiredAccess, bool bInheritHandle, string name);

        [DllImport("Kernel32")]
        public static extern bool CloseHandle(IntPtr handle);

        [DllImport("Kernel32")]
        public static extern uint GlobalSize(IntPtr handle);

        [DllImport("Kernel32")]
        public static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, IntPtr dwNumberOfBytesToMap);

        [DllImport("Kernel32")]
        public static extern bool UnmapViewOfFile(IntPtr address);

        [DllImport("Kernel32")]
        public static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// Bound to RtlMoveMemory, which copies correctly even when the source and destination
        /// overlap.
        /// </summary>
        [DllImport("Kernel32", EntryPoint = "RtlMoveMemory")]
        public static unsafe extern void CopyMemory(byte* dest, byte* src, int size_t);

        /// <summary>
        /// The handle value -1 tells CreateFileMapping to use the paging file instead of an opened
        /// file.
        /// </summary>
        public static readonly IntPtr InvalidHandleValue = new IntPtr(-1);

       /// <summary>
       /// First value of the private window-message range.
       /// </summary>
       public const int WM_USER = 0x0400;
       public const int WM_DRAWCLIPBOARD = 0x0308;
       public const int WM_CHANGECBCHAIN = 0x030D;
       public const int WM_POWERBROADCAST = 0x0218;
       
       /// <summary>
       /// These PBT values arrive as wParam of WM_POWERBROADCAST.
       /// </summary>
       public const int PBT_APMQUERYSUSPEND = 0x0000;
       public const int PBT_APMQUERYSTANDBY = 0x0001;
       public const int PBT_APMQUERYSUSPENDFAILED = 0x0002;
       public const int PBT_APMQUERYSTANDBYFAILED = 0x0003;
       public const int PBT_APMSUSPEND = 0x0004;
       public const int PBT_APMSTANDBY = 0x0005;
       public const int PBT_APMRESUMECRITICAL = 0x0006;
       public const int PBT_APMRESUMESUSPEND = 0x0007;
       public const int PBT_APMRESUMESTANDBY = 0x0008;
       public const int PBT_APMBATTERYLOW = 0x0009;
       public const int PBT_APMPOWERSTATUSCHANGE = 0x000A;
       public const int PBT_APMOEMEVENT = 0x000B;
       public const int PBT_APMRESUMEAUTOMATIC = 0x0012;
       /// <summary>
       /// Returned from the query-suspend notification to deny the request.
       /// </summary>
       public const int BROADCAST_QUERY_DENY = 0x424D5144;
       
       /// <summary>
       /// FILE_MAP_WRITE gives read and write access to the view.
       /// </summary>
       public const uint FILE_MAP_WRITE = 0x0002;
       public const uint PAGE_READWRITE = 0x0004;
       
    }
}
