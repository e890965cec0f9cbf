/*
 * Declares the Win32 and avicap32 pieces the capture code needs: message and style constants,
 * structures laid out to match their native counterparts, P/Invoke entry points and small
 * marshaling helpers. SendMessage is imported several times under one entry point so that each
 * overload marshals wParam and lParam differently. The wParam can be a bool, short or int, and the
 * lParam an int, a callback or a structure by reference. The helpers let callers read a native
 * structure or a block of bytes from a pointer and get a structure's size in unmanaged bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.CALROREX
{
    public class win32Api
    {
        #region Win32 constants
        /// <summary>
        /// Capture messages are numbered from WM_USER = 1024, so WM_CAP_DRIVER_CONNECT is 1034 and
        /// WM_CAP_GET_STATUS is 1078.
        /// </summary>
        public const int WM_USER = 0x400;
        /// <summary>
        /// Combined with WS_VISIBLE by CreateLiveCam as 0x50000000, giving a child window that is
        /// shown at once.
        /// </summary>
        public const int WS_CHILD = 0x40000000;
        public const int WS_VISIBLE = 0x10000000;
        public const int SWP_NOMOVE = 0x2;
        public const int SWP_NOZORDER = 0x4;
        public const int WM_CAP_DRIVER_CONNECT = WM_USER + 10;
        public const int WM_CAP_DRIVER_DISCONNECT = WM_USER + 11;
        public const int WM_CAP_SET_CALLBACK_FRAME = WM_USER + 5;
        public const int WM_CAP_SET_PREVIEW = WM_USER + 50;
        public const int WM_CAP_SET_PREVIEWRATE = WM_USER + 52;
        public const int WM_CAP_GET_VIDEOFORMAT = WM_USER + 44;
        public const int WM_CAP_SET_VIDEOFORMAT = WM_USER + 45;
        public const int WM_CAP_SET_SCALE = WM_USER + 53;
        public const int WM_CAP_EDIT_COPY = WM_USER + 30;
        public const int WM_CAP_GET_STATUS = WM_USER + 54;
        #endregion


        #region Win32 structures

        /// <summary>
        /// Field order and widths must match the native header, because a C# struct is marshaled
        /// sequentially by default. Nine 4-byte ints and two 2-byte shorts total 40 bytes, the
        /// value SizeOf gives for biSize.
        /// </summary>
        public struct BITMAPINFOHEADER
        {
            [MarshalAs(UnmanagedType.I4)] public int biSize;
            [MarshalAs(UnmanagedType.I4)] public int biWidth;
            [MarshalAs(UnmanagedType.I4)] public int biHeight;
            [MarshalAs(UnmanagedType.I2)] public short biPlanes;
            [MarshalAs(UnmanagedType.I2)] public short biBitCount;
            [MarshalAs(UnmanagedType.I4)] public int biCompression;
            [MarshalAs(UnmanagedType.I4)] public int biSizeImage;
            [MarshalAs(UnmanagedType.I4)] public int biXPelsPerMeter;
            [MarshalAs(UnmanagedType.I4)] public int biYPelsPerMeter;
            [MarshalAs(UnmanagedType.I4)] public int biClrUsed;
            [MarshalAs(UnmanagedType.I4)] public int biClrImportant;
        }

        public struct BITMAPINFO
        {
            [MarshalAs(UnmanagedType.Struct)] public BITMAPINFOHEADER bmiHeader;
            /// <summary>
            /// 1024 ints take 4096 bytes after the header, so SizeOf of a BITMAPINFO is 40 + 4096 =
            /// 4136, the length CreateLiveCam sends with the format.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)] public int[] bmiColors;
        }

        public struct POINT
        {
            [MarshalAs(UnmanagedType.I4)] public int x;
            [MarshalAs(UnmanagedType.I4)] public int y;
        }

        /// <summary>
        /// Each UnmanagedType.Bool field marshals as a 4-byte Win32 BOOL, so every field is four
        /// bytes except ptScroll, which is eight, for 76 bytes in all.
        /// </summary>
        public struct CAPSTATUS
        {
            [MarshalAs(UnmanagedType.U4)] public uint uiImageWidth;
            [MarshalAs(UnmanagedType.U4)] public uint uiImageHeight;
            [MarshalAs(UnmanagedType.Bool)] public bool fLiveWindow;
            [MarshalAs(UnmanagedType.Bool)] public bool fOverlayWindow;
            [MarshalAs(UnmanagedType.Bool)] public bool fScale;
            [MarshalAs(UnmanagedType.Struct)] public POINT ptScroll;
            [MarshalAs(UnmanagedType.Bool)] public bool fUsingDefaultPalette;
            [MarshalAs(UnmanagedType.Bool)] public bool fAudioHardware;
            [MarshalAs(UnmanagedType.Bool)] public bool fCapFileExists;
            [MarshalAs(UnmanagedType.U4)] public uint dwCurrentVideoFrame;
            [MarshalAs(UnmanagedType.U4)] public uint dwCurrentVideoFramesDropped;
            [MarshalAs(UnmanagedType.U4)] public uint dwCurrentWaveSamples;
            [MarshalAs(UnmanagedType.U4)] public uint dwCurrentTimeElapsedMS;
            [MarshalAs(UnmanagedType.U4)] public uint hPalCurrent;
            [MarshalAs(UnmanagedType.Bool)] public bool fCapturingNow;
            [MarshalAs(UnmanagedType.U4)] public uint dwReturn;
            [MarshalAs(UnmanagedType.U4)] public uint wNumVideoAllocated;
            [MarshalAs(UnmanagedType.U4)] public uint wNumAudioAllocated;
        }

        /// <summary>
        /// Native frame header read by FrameCallBack: six 4-byte ints plus a 16-byte reserved
        /// block, 40 bytes in all. lpData holds the frame buffer address as an int, which the int
        /// overloads of Copy and GetStructure widen to IntPtr.
        /// </summary>
        public struct VIDEOHDR
        {
            [MarshalAs(UnmanagedType.I4)] public int lpData;
            [MarshalAs(UnmanagedType.I4)] public int dwBufferLength;
            [MarshalAs(UnmanagedType.I4)] public int dwBytesUsed;
            [MarshalAs(UnmanagedType.I4)] public int dwTimeCaptured;
            [MarshalAs(UnmanagedType.I4)] public int dwUser;
            [MarshalAs(UnmanagedType.I4)] public int dwFlags;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public int[] dwReserved;
        }
        #endregion


        #region Win32 functions
        /// <summary>
        /// The window name is passed as raw ANSI bytes, so the caller's array must contain a
        /// terminating zero byte.
        /// </summary>
        [DllImport("avicap32.dll", EntryPoint = "capCreateCaptureWindowA")]
        public static extern IntPtr capCreateCaptureWindowA(Byte[] lpszWindowName, int dwStyle,
            int x, int y, int nWidth, int nHeight, IntPtr hWndParent, int nID);

        /// <summary>
        /// Fills the name and version buffers for driver slot wDriver, writing at most cbName and
        /// cbVer bytes, and returns false when that slot has no driver.
        /// </summary>
        [DllImport("avicap32.dll", EntryPoint = "capGetDriverDescriptionA")]
        public static extern bool capGetDriverDescriptionA(short wDriver,
            Byte[] lpszName, int cbName, Byte[] lpszVer, int cbVer);

        /// <summary>
        /// A C# bool parameter marshals as a 4-byte Win32 BOOL by default, so true arrives as 1 in
        /// wParam; a nonzero reply comes back as true.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hWnd, int wMsg, short wParam, int lParam);

        /// <summary>
        /// The delegate is marshaled as a native function pointer, which stays valid only while the
        /// managed delegate is kept alive.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hWnd, int wMsg, short wParam, FrameEventHandler lParam);

        /// <summary>
        /// With ref, the marshaler copies the structure in and back out, so a CAPSTATUS filled by
        /// the window reaches the caller's variable.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hWnd, int wMsg, int wParam, ref BITMAPINFO lParam);

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hWnd, int wMsg, int wParam, ref CAPSTATUS lParam);

        [DllImport("User32.dll", EntryPoint = "SetWindowPos")]
        public static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter,
            int x, int y, int cx, int cy, int wFlags);

        /// <summary>
        /// Same entry point with an int result, for callers that need the raw reply rather than a
        /// bool.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendCapMessage(IntPtr hWnd, int wMsg, int wParam, IntPtr lParam);

        public static int capGetVideoFormat(IntPtr hWnd, IntPtr psVideoFormat,
            int wSize)
        {
            return SendCapMessage(hWnd, WM_CAP_GET_VIDEOFORMAT, wSize, psVideoFormat);
        }

        /// <summary>
        /// A nonzero reply means the current frame was copied.
        /// </summary>
        public static bool capEditCopy(IntPtr hWnd)
        {
            return SendCapMessage(hWnd, WM_CAP_EDIT_COPY, 0, IntPtr.Zero) != 0;
        }
        #endregion


        #region FrameEventHandler
        /// <summary>
        /// Matches the frame callback signature: the capture window handle and a pointer to that
        /// frame's VIDEOHDR.
        /// </summary>
        public delegate void FrameEventHandler(IntPtr lwnd, IntPtr lpVHdr);
        #endregion

        #region Helper methods
        /// <summary>
        /// Only the runtime type of structure is used, to choose what PtrToStructure builds. Its
        /// field values are ignored, and the result is a new boxed copy that the caller must cast.
        /// </summary>
        public static object GetStructure(IntPtr ptr, ValueType structure)
        {
            return Marshal.PtrToStructure(ptr, structure.GetType());
        }

        public static object GetStructure(int ptr, ValueType structure)
        {
            return GetStructure(new IntPtr(ptr), structure);
        }

        /// <summary>
        /// Copies exactly data.Length bytes, so the caller must first size the array to the byte
        /// count, as FrameCallBack does with dwBytesUsed.
        /// </summary>
        public static void Copy(IntPtr ptr, Byte[] data)
        {
            Marshal.Copy(ptr, data, 0, data.Length);
        }

        public static void Copy(int ptr, Byte[] data)
        {
            Copy(new IntPtr(ptr), data);
        }

        /// <summary>
        /// Returns the unmanaged size from the marshaling layout, which for structures with
        /// ByValArray fields differs from the managed size.
        /// </summary>
        public static int SizeOf(object structure)
        {
            return Marshal.SizeOf(structure);
        }
        #endregion
    }
}
