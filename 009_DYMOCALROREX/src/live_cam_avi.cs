/*
 * Wraps the Video for Windows capture window from avicap32 so that a WPF element can show a live
 * camera preview and pass each frame's raw bytes to subscribers. GetLiveCamDevicesInfo probes
 * driver slots and turns their ANSI name buffers into LiveCamAviDeviceInfo entries. One of these
 * entries is given to LiveCamHost, whose BuildWindowCore builds a LiveCamAvi and calls
 * CreateLiveCam to create the child capture window, connect, set the format and start the preview.
 * The other instance methods send WM_CAP messages to the handle that CreateLiveCam stores, so
 * CreateLiveCam must run first; CopyFrameIntoClipboard and GetStatus return false while that
 * handle is zero. Frames come in through FrameCallBack and are raised as RecievedFrame events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Drawing.Imaging;
using win32 = DYMO.CALROREX.win32Api;


namespace DYMO.CALROREX
{
    /// <summary>
    /// Holds one driver's name and version buffers as capGetDriverDescriptionA filled them. The raw
    /// name bytes are kept because CreateLiveCam passes them to capCreateCaptureWindowA as the
    /// window name.
    /// </summary>
    public class LiveCamAviDeviceInfo
    {
        #region DeviceInfo Data

        private Byte[] _DeviceName = null;
        private Byte[] _DeviceVersion = null;
        /// <summary>
        /// Text form of the name up to its first zero byte, computed once in the constructor and
        /// returned by both ToString and Name.
        /// </summary>
        private String _name;

        #endregion

        #region constructor

        /// <summary>
        /// The arrays are stored by reference, so later changes to them show through DeviceName but
        /// not through Name.
        /// </summary>
        public LiveCamAviDeviceInfo(Byte[] szDeviceName, Byte[] szDeviceVersion)
        {
            _DeviceName = szDeviceName;
            _DeviceVersion = szDeviceVersion;
            _name = ConvertBytesToAsciiString(szDeviceName);
        }

        #endregion
        public override string ToString()
        {
            return _name;
        }

        #region properties

        public string Name
        {
            get { return _name; }
        }

        public Byte[] DeviceName
        {
            get { return _DeviceName; }
        }

        #endregion

        #region helper functions
        /// <summary>
        /// Decodes the bytes up to the first zero, or the whole array if there is none, as ASCII;
        /// bytes above 0x7F become '?'. For example {0x43, 0x61, 0x6D, 0x00, 0x41} yields "Cam",
        /// and the byte after the zero is ignored. A null array throws in the foreach.
        /// </summary>
        private string ConvertBytesToAsciiString(Byte[] bytes)
        {
            System.Text.Encoding ascii = System.Text.Encoding.ASCII;

            // find the end of the string (\0)
            int bytesLength = 0;
            foreach (byte b in bytes)
            {
                if (b == 0)
                {
                    // we are at the end of the string
                    break;
                }
                ++bytesLength;
            }

            // Create char array of required length
            char[] chars = new char[ascii.GetCharCount(bytes, 0, bytesLength)];

            // Convert the bytes to char
            ascii.GetChars(bytes, 0, bytesLength, chars, 0);

            // Convert the chars to string
            string theString = new string(chars);

            return theString;
        }
        #endregion
    }

    public class LiveCamAvi
    {
        #region RecievedFrameEventHandler
        /// <summary>
        /// Each call receives a new array holding one frame's bytes.
        /// </summary>
        public delegate void RecievedFrameEventHandler(Byte[] data);
        /// <summary>
        /// Backing delegate for RecievedFrame, invoked directly by FrameCallBack; it is null until
        /// the first subscriber is added.
        /// </summary>
        private RecievedFrameEventHandler sn = null;
        public event RecievedFrameEventHandler RecievedFrame
        {
            add { sn += value; }
            remove { sn -= value; }
        }
        #endregion

        #region Win32 Window handles
        //handle to the control parent
        private IntPtr _controlHost;
        //handle to the live cam window
        private IntPtr _hwndC = IntPtr.Zero;
        #endregion

        #region Livecam data members
        private int _width;
        private int _height;
        private bool _previewing;
        #endregion

        #region win32 callbacks
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays reachable as long as this
        /// object does; a delegate held only by the unmanaged side can be collected while callbacks
        /// still arrive.
        /// </summary>
        private win32.FrameEventHandler FrameEventHandler;
        #endregion

        /// <summary>
        /// Tries driver indices 0 to 9, using 256-byte name and version buffers, and keeps each
        /// index for which capGetDriverDescriptionA succeeds. Gaps are skipped, so list position
        /// need not equal the driver index: drivers at 0 and 2 give a two-item list with driver 2
        /// at position 1.
        /// </summary>
        public static List<LiveCamAviDeviceInfo> GetLiveCamDevicesInfo()
        {
            List<LiveCamAviDeviceInfo> LiveCamAviDevicesInfo =
                new List<LiveCamAviDeviceInfo>();
            for (short i = 0; i < 10; ++i)
            {
                Byte[] bDeviceName = new Byte[256];
                Byte[] bDeviceVersion = new Byte[256];
                if (win32.capGetDriverDescriptionA(i, bDeviceName, 256, bDeviceVersion, 256))
                {
                    LiveCamAviDeviceInfo ldi = new LiveCamAviDeviceInfo(bDeviceName, bDeviceVersion);
                    LiveCamAviDevicesInfo.Add(ldi);
                }
            }

            return LiveCamAviDevicesInfo;
        }


        /// <summary>
        /// Only records the parent handle and size; no window exists until CreateLiveCam runs.
        /// </summary>
        public LiveCamAvi(IntPtr handle, int width, int height)
        {
            _controlHost = handle;
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Capture window handle: IntPtr.Zero before CreateLiveCam or when window creation failed.
        /// </summary>
        public IntPtr Handle
        {
            get { return _hwndC; }
        }

        public bool IsPrevieving
        {
            get { return _previewing; }
        }

        /// <summary>
        /// Sends the driver disconnect to the capture window; the stored handle is kept.
        /// </summary>
        public void Close()
        {
            capDriverDisconnect(_hwndC);
        }

        /// <summary>
        /// Creates the capture window as a visible child of the host at (0,0) with the
        /// constructor's size. Only if creation and the connect to driver index 0 both succeed does
        /// it set the preview, format and frame callback and then start or hold the preview
        /// according to play. The result is just the outcome of the format request. A refused
        /// format still leaves the callback and preview set, while a failed window or connect
        /// returns false with nothing configured.
        /// </summary>
        public bool CreateLiveCam(LiveCamAviDeviceInfo device, bool play)
        {
            _hwndC = win32.capCreateCaptureWindowA(device.DeviceName,
                win32.WS_CHILD | win32.WS_VISIBLE,
                0, 0, _width, _height, _controlHost, 0);

            bool ret = false;
            if (_hwndC != IntPtr.Zero)
            {
                if (capDriverConnect(_hwndC, 0))
                {
                    // Preview interval in milliseconds: 66 ms gives about 1000 / 66 ≈ 15 frames
                    // per second.
                    capPreviewRate(_hwndC, 66);
                    // Scaling stretches the preview image to the window size rather than showing
                    // it at native size.
                    capSetScale(_hwndC, true);
                    // Requests 320 x 240 at 24 bits per pixel, with biCompression left at 0
                    // (uncompressed RGB). Such a frame is 320 × 240 × 3 = 230400 bytes, since each
                    // 960-byte row is already a multiple of four.
                    win32.BITMAPINFO capformat = new win32.BITMAPINFO();
                    // The header's own size, 40 bytes, tells the driver which header layout
                    // follows.
                    capformat.bmiHeader.biSize = win32.SizeOf(capformat.bmiHeader);
                    capformat.bmiHeader.biWidth = 320;
                    capformat.bmiHeader.biHeight = 240;
                    capformat.bmiHeader.biPlanes = 1;
                    capformat.bmiHeader.biBitCount = 24;
                    ret = capSetVideoFormat(_hwndC, ref capformat, win32.SizeOf(capformat));
                    FrameEventHandler = new win32.FrameEventHandler(FrameCallBack);
                    capSetCallbackOnFrame(_hwndC, FrameEventHandler);
                    _previewing = play;
                    capPreview(_hwndC, _previewing);
                }
            }
            return ret;
        }

        public void Pause()
        {
            // Pause and PlayPreview keep _previewing in step with the request sent, so
            // IsPrevieving reflects the last request whether or not the driver accepted it.
            _previewing = false;
            capPreview(_hwndC, _previewing);
        }
        public void PlayPreview()
        {
            _previewing = true;
            capPreview(_hwndC, _previewing);
        }

        /// <summary>
        /// Asks the capture window to copy its current frame to the clipboard; returns false when
        /// no window exists or the message fails.
        /// </summary>
        public bool CopyFrameIntoClipboard()
        {
            bool ret = false;
            if (_hwndC != IntPtr.Zero)
                ret = win32.SendMessage(_hwndC, win32.WM_CAP_EDIT_COPY, 0, 0);
            return ret;

        }

        /// <summary>
        /// Fills a CAPSTATUS but returns only whether the message succeeded; the structure's
        /// contents are not passed on.
        /// </summary>
        public bool GetStatus()
        {
            bool ret = false;
            if (_hwndC != IntPtr.Zero)
                ret = capGetCapStatus(_hwndC);
            return ret;
        }

        #region CAM function wrapper methods
        /// <summary>
        /// Each wrapper sends one WM_CAP message, and the bool-returning SendMessage overloads turn
        /// a nonzero reply into true.
        /// </summary>
        private bool capDriverConnect(IntPtr lwnd, short i)
        {
            return win32.SendMessage(lwnd, win32.WM_CAP_DRIVER_CONNECT, i, 0);
        }

        private bool capDriverDisconnect(IntPtr lwnd)
        {
            return win32.SendMessage(lwnd, win32.WM_CAP_DRIVER_DISCONNECT, 0, 0);
        }

        private bool capPreview(IntPtr lwnd, bool f)
        {
            return win32.SendMessage(lwnd, win32.WM_CAP_SET_PREVIEW, f, 0);
        }

        private bool capPreviewRate(IntPtr lwnd, short wms)
        {
            return win32.SendMessage(lwnd, win32.WM_CAP_SET_PREVIEWRATE, wms, 0);
        }

        private bool capSetCallbackOnFrame(IntPtr lwnd, win32.FrameEventHandler lpProc)
        {
            return win32.SendMessage(lwnd, win32.WM_CAP_SET_CALLBACK_FRAME, 0, lpProc);
        }

        private bool capSetVideoFormat(IntPtr hCapWnd, ref win32.BITMAPINFO bmpformat, int capformatsize)
        {
            return win32.SendMessage(hCapWnd, win32.WM_CAP_SET_VIDEOFORMAT, capformatsize, ref bmpformat);
        }

        private bool capSetScale(IntPtr lwnd, bool f)
        {
            return win32.SendMessage(lwnd, win32.WM_CAP_SET_SCALE, f, 0);
        }
        private bool capGetCapStatus(IntPtr lwnd)
        {
            win32.CAPSTATUS cs = new win32.CAPSTATUS();
            bool ret = win32.SendMessage(lwnd, win32.WM_CAP_GET_STATUS,
                win32.SizeOf(cs), ref cs);
            return ret;
        }
        #endregion
        /// <summary>
        /// Runs for each frame the capture window delivers. It reads the VIDEOHDR from native
        /// memory, then copies dwBytesUsed bytes from its data pointer into a new array, so
        /// subscribers get managed data that outlives the native buffer. With the 320 x 240 x
        /// 24-bit format that is 230400 bytes. The array is built even when nobody is subscribed.
        /// </summary>
        private void FrameCallBack(IntPtr lwnd, IntPtr lpvhdr)
        {
            win32.VIDEOHDR vhdr = new win32.VIDEOHDR();
            vhdr = (win32.VIDEOHDR)win32.GetStructure(lpvhdr, vhdr);
            Byte[] data = new Byte[vhdr.dwBytesUsed];
            win32.Copy(vhdr.lpData, data);

            if (sn != null)
                sn(data);
        }
    }

    public class LiveCamHost : System.Windows.Interop.HwndHost
    {
        private LiveCamAvi _livecam;
        private LiveCamAviDeviceInfo _deviceInfo;

        public LiveCamHost(LiveCamAviDeviceInfo deviceInfo)
		{
			_deviceInfo = deviceInfo;
		}

        public LiveCamAvi LiveCamAvi
        {
            get { return _livecam; }
        }

        protected override System.Runtime.InteropServices.HandleRef BuildWindowCore(System.Runtime.InteropServices.HandleRef hwndParent)
        {
            // Width and Height are doubles. Convert.ToInt32 rounds them to the nearest integer
            // (240.6 becomes 241) and throws on NaN, the default for an unset WPF size, so both
            // need explicit values before the host window is built.
            _livecam = new LiveCamAvi(hwndParent.Handle, Convert.ToInt32(this.Width),
                Convert.ToInt32(this.Height));

            // Passing true starts the preview as soon as the window is configured.
            _livecam.CreateLiveCam(_deviceInfo, true);

            // The capture window created above becomes the child window that WPF hosts.
            return new HandleRef(this, _livecam.Handle);
        }

        /// <summary>
        /// Disconnects the driver and drops both references, so this host then holds neither the
        /// camera wrapper nor the device info.
        /// </summary>
        protected override void DestroyWindowCore(System.Runtime.InteropServices.HandleRef hwnd)
        {
            if (_livecam != null)
                _livecam.Close();
            _livecam = null;
		    _deviceInfo = null;
        }
    }
}
