/*
 * Adapts a runtime image object to the SDK graphic interface and sets its image from a file, from
 * a bitmap and palette handle pair, or from the clipboard. SetGraphicSource chooses one of these
 * paths by source code. The handle path keeps the last bitmap and palette handles in fields, so a
 * later palette change can rebuild the image. Clipboard data arrives as a device-independent
 * bitmap without a file header, so one is built in front of it and the bytes are decoded as an
 * ordinary bitmap file.
 */
using System;
using System.Linq;
using DYMO.CALROREX.Runtime;
using System.Windows.Media.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    /// <summary>
    /// Interface to a graphic object on a label.
    /// </summary>
    internal class CoGraphicObj : CoLabelObject, ISDKGraphicObj
    {
        private const int ThisObjectType = 2;
        /// <summary>
        /// Source codes accepted by SetGraphicSource; it ignores any other code.
        /// </summary>
        private const int GraphicSourceFile = 0;
        private const int GraphicSourceBitmap = 1;
        private const int GraphicSourceClipboard = 3;
        private ImageObject _imageObj = null;

        public CoGraphicObj(DieCutLabel label, ImageObject obj)
            : base(label, obj)
        {
            this._imageObj = obj;
        }

        /// <summary>
        /// Pack 2 places bfSize directly after the two-byte bfType with no padding, so the
        /// marshalled header is 2+4+2+2+4 = 14 bytes, the size the bitmap file format expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct BITMAPFILEHEADER
        {
            public static readonly Int16 BM = 0x4d42;   // BM
            public Int16 bfType;
            public Int32 bfSize;
            public Int16 bfReserved1;
            public Int16 bfReserved2;
            public Int32 bfOffBits;
        }
        
        /// <summary>
        /// Laid out sequentially by default, matching the 40-byte header at the start of the
        /// clipboard data; the code reads only biSize, biSizeImage and biClrUsed.
        /// </summary>
        private struct BITMAPINFOHEADER
        {
            public Int32 biSize;
            public Int32 biWidth;
            public Int32 biHeight;
            public Int16 biPlanes;
            public Int16 biBitCount;
            public Int32 biCompression;
            public Int32 biSizeImage;
            public Int32 biXPelsPerMeter;
            public Int32 biYPelsPerMeter;
            public Int32 biClrUsed;
            public Int32 biClrImportant;
        }

        public static class BinaryStructConverter
        {
            /// <summary>
            /// Copies the first Marshal.SizeOf(T) bytes into a new struct through an unmanaged
            /// buffer. The array must hold at least that many bytes. The finally block frees the
            /// buffer even when copying throws.
            /// </summary>
            public static T FromByteArray<T>(byte[] bytes) where T : struct
            {
                IntPtr ptr = IntPtr.Zero;
                try
                {
                    int size = Marshal.SizeOf(typeof(T));
                    ptr = Marshal.AllocHGlobal(size);
                    Marshal.Copy(bytes, 0, ptr, size);
                    object obj = Marshal.PtrToStructure(ptr, typeof(T));
                    return (T)obj;
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                        Marshal.FreeHGlobal(ptr);
                }
            }

            /// <summary>
            /// Reverse of FromByteArray: marshals the struct into an unmanaged buffer of its size
            /// and copies that buffer into a new array, freeing the buffer in finally.
            /// </summary>
            public static byte[] ToByteArray<T>(T obj) where T : struct
            {
                IntPtr ptr = IntPtr.Zero;
                try
                {
                    int size = Marshal.SizeOf(typeof(T));
                    ptr = Marshal.AllocHGlobal(size);
                    Marshal.StructureToPtr(obj, ptr, true);
                    byte[] bytes = new byte[size];
                    Marshal.Copy(ptr, bytes, 0, size);
                    return bytes;
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                        Marshal.FreeHGlobal(ptr);
                }
            }
        }
        
        /// <summary>
        /// Returns null when the clipboard holds no device-independent bitmap stream; otherwise
        /// returns the frame decoded from the rebuilt file bytes.
        /// </summary>
        public static BitmapSource ImageFromClipboardDib()
        {
            // Create a native Win32 bitmap file format from the clipboard data
            MemoryStream ms = Clipboard.GetData("DeviceIndependentBitmap") as MemoryStream;
            if (ms != null)
            {
                byte[] data = new byte[ms.Length];
                ms.Read(data, 0, data.Length);

                // The info header is parsed from byte 0 of the copied data, which must therefore
                // begin with it.
                BITMAPINFOHEADER infoHeader = BinaryStructConverter.FromByteArray<BITMAPINFOHEADER>(data);

                int fileHeaderSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(BITMAPFILEHEADER));
                int infoHeaderSize = infoHeader.biSize;
                // Example: a 14-byte file header, a 40-byte info header and 1000 bytes of pixel
                // data give a bfSize of 1054.
                int fileSize = fileHeaderSize + infoHeader.biSize + infoHeader.biSizeImage;

                BITMAPFILEHEADER fileHeader = new BITMAPFILEHEADER();
                fileHeader.bfType = BITMAPFILEHEADER.BM;
                fileHeader.bfSize = fileSize;
                fileHeader.bfReserved1 = 0;
                fileHeader.bfReserved2 = 0;
                // Pixels start after both headers and the colour table, whose entries take 4 bytes
                // each. With biClrUsed 0 the offset is 14 + 40 = 54; with 256 colours it is 54 +
                // 1024 = 1078.
                fileHeader.bfOffBits = fileHeaderSize + infoHeaderSize + infoHeader.biClrUsed * 4;

                byte[] fileHeaderBytes = BinaryStructConverter.ToByteArray<BITMAPFILEHEADER>(fileHeader);

                MemoryStream msBitmap = new MemoryStream();
                // The file header is written first and the clipboard bytes follow unchanged, which
                // gives the layout of a bitmap file.
                msBitmap.Write(fileHeaderBytes, 0, fileHeaderSize);
                msBitmap.Write(data, 0, data.Length);
                // Rewound so the decoder starts at the beginning of the built file and not at the
                // end position left by the writes.
                msBitmap.Seek(0, SeekOrigin.Begin);

                return BitmapFrame.Create(msBitmap);
            }
            return null;
        }


        private String _fileName = String.Empty;
        private IntPtr _hBitmap = IntPtr.Zero;
        private IntPtr _hPalette = IntPtr.Zero;

        public int GraphicSource
        {
            get
            {
                return 1;
            }
            set { }
        }

        public string ImageFileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                // The name is stored before loading, so it stays set even if loading throws; a
                // successful load replaces the runtime image at once.
                _imageObj.Image = (BitmapSource)ImageObject.LoadImageFromFile(_fileName);
            }
        }

        public int BitmapHandle
        {
            get { return _hBitmap.ToInt32(); }
            set
            {
                IntPtr h = new IntPtr(value);
                // Builds the image with the palette handle currently stored. The handle is
                // recorded and the image replaced only when a source comes back; otherwise the
                // previous handle and image stay in effect.
                BitmapSource image = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        h, _hPalette, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                if (image != null)
                {
                    _hBitmap = h;
                    _imageObj.Image = image;
                }
            }
        }

        public int PaletteHandle
        {
            get { return _hPalette.ToInt32(); }
            set
            {
                // The palette is stored even when no bitmap is set, so it applies to a bitmap
                // handle set later. With a bitmap already set, the image is rebuilt at once from
                // both handles.
                _hPalette = new IntPtr(value);
                if (_hBitmap != IntPtr.Zero)
                {
                    BitmapSource image = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        _hBitmap, _hPalette, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    if (image != null)
                    {
                        _imageObj.Image = image;
                    }
                }
            }
        }

        public int WindowHandle
        {
            set { }
        }

        public int Border
        {
            get
            {
                // Widths below 4 read back as thin and 4 or wider as thick, so the widths 1
                // and 4 set below round-trip to their own codes.
                if (_imageObj.BorderWidth <= 0)
                {
                    return (int)DYMO_GRAPHIC_BORDER.NONE;
                }
                else if (_imageObj.BorderWidth > 0 && _imageObj.BorderWidth < 4 /* visible */)
                {
                    return (int)DYMO_GRAPHIC_BORDER.THIN;
                }
                else
                {
                    return (int)DYMO_GRAPHIC_BORDER.THICK;
                }
            }
            set
            {
                // Any code other than the three known ones leaves the width unchanged.
                switch (value)
                {
                    case (int)DYMO_GRAPHIC_BORDER.NONE:
                        _imageObj.BorderWidth = 0;
                        break;
                    case (int)DYMO_GRAPHIC_BORDER.THIN:
                        _imageObj.BorderWidth = 1;
                        break;
                    case (int)DYMO_GRAPHIC_BORDER.THICK:
                        _imageObj.BorderWidth = 4;
                        break;
                }
            }
        }

        public Int32 BorderColor
        {
            get { return ColorToInt32(_imageObj.BorderColor); }
            set { _imageObj.BorderColor = Int32ToColor(value); }
        }

        public void GrabClipboard()
        {
            // Leaves the current image as it is when the clipboard holds no bitmap.
            BitmapSource clipSource = ImageFromClipboardDib();
            if (clipSource != null)
            {
                _imageObj.Image = clipSource;
            }
        }

        public void SetGraphicSource(int GraphicSource, string FileName, int BitmapHandle, int PaletteHandle, int WindowHandle, string imageURL, string imageTypeStr)
        {
            switch (GraphicSource)
            {
                case GraphicSourceFile:
                    this.ImageFileName = FileName;
                    break;
                case GraphicSourceBitmap:
                    // The palette goes straight into the field before the bitmap handle is set, so
                    // the BitmapHandle setter builds the image once with the new palette. Going
                    // through PaletteHandle would first rebuild it with the previous bitmap.
                    this._hPalette = new IntPtr(PaletteHandle);
                    this.BitmapHandle = BitmapHandle;
                    break;
                case GraphicSourceClipboard:
                    GrabClipboard();
                    break;
                default:
                    break;
            }
        }

        public override int ObjType
        {
            get { return ThisObjectType; }
        }
    }
}
