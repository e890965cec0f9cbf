/*
 * Builds barcode images and lays them out with optional human-readable text at a given device
 * resolution. BarcodeRenderer keeps every setting in one BarcodeLib instance, asks it for a pixel
 * size, has it draw the bars into a GDI bitmap through a device-context handle, and places that
 * bitmap in a WPF DrawingContext. HRTMetric turns the library's text portions (HRTPortion) into
 * font sizes, offsets and rectangles in device-independent units, which RenderBarcode and
 * GetBarcodeSize read after measuring. RenderBarcode measures first, builds the metric, fills the
 * background, draws bars under a pushed transform, pops it, then draws the text. Postnet and IMail
 * subclasses fix the barcode type and build the data string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DYMO.Common;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// BarcodeRenderer class.
    /// </summary>
    public class BarcodeRenderer
    {
        /// <summary>
        /// Holds every barcode setting; each property below reads or writes it directly, so changes
        /// show up at the next measure or render.
        /// </summary>
        private BarcodeLib _barcodeLib;

        /// <summary>
        /// Sets up a barcode with black text on an opaque white background, Arial 8 for main and
        /// checksum text, and fixed text paddings.
        /// </summary>
        public BarcodeRenderer(BarcodeType type, string text, BarcodeSize barcodeSize, HumanReadablePosition hrtPosition, int ecLevel)
        {
            _barcodeLib = new BarcodeLib();
            _barcodeLib.BarcodeType = type;
            _barcodeLib.BarcodeText = text;
            _barcodeLib.BarcodeSize = barcodeSize;
            // The library's HumanReadablePosition is forced to None, while the caller's position
            // goes to HRTextPosition, which is the value this class and HRTMetric read when laying
            // out text.
            _barcodeLib.HumanReadablePosition = HumanReadablePosition.None;
            _barcodeLib.BarcodeECLevel = ecLevel;
            _barcodeLib.IsTransparent = false;
            _barcodeLib.TextColor = System.Drawing.Color.Black;
            _barcodeLib.BackColor = System.Drawing.Color.White;
            _barcodeLib.HRTextPosition = hrtPosition;
            _barcodeLib.HRTextFont = new FontInfo("Arial", 8, FontInfo.Style.None, true);
            _barcodeLib.HRTextCheckSumFont = new FontInfo("Arial", 8, FontInfo.Style.None, true);
            // Padding rects are read through Left and Width: HRTMetric adds Left + Width of these
            // rects as the horizontal space around text.
            _barcodeLib.HRTextPadding = new Rect(10, 0, 10, 0);
            _barcodeLib.HRTextCheckSumPadding = new Rect(1, 0, 1, 0);
        }

        /// <summary>
        /// Same as the other constructor but with a caller-chosen main text font; it sets no
        /// paddings, so both padding rects stay as BarcodeLib holds them.
        /// </summary>
        public BarcodeRenderer(BarcodeType type, string text, BarcodeSize barcodeSize, HumanReadablePosition hrtPosition, FontInfo hrtFont, int ecLevel)
        {
            _barcodeLib = new BarcodeLib();
            _barcodeLib.BarcodeType = type;
            _barcodeLib.BarcodeText = text;
            _barcodeLib.BarcodeSize = barcodeSize;
            _barcodeLib.HumanReadablePosition = HumanReadablePosition.None;
            _barcodeLib.BarcodeECLevel = ecLevel;
            _barcodeLib.IsTransparent = false;
            _barcodeLib.TextColor = System.Drawing.Color.Black;
            _barcodeLib.BackColor = System.Drawing.Color.White;
            _barcodeLib.HRTextPosition = hrtPosition;
            _barcodeLib.HRTextFont = hrtFont;
            _barcodeLib.HRTextCheckSumFont = new FontInfo("Arial", 8, FontInfo.Style.None, true);
        }

        /// <summary>
        /// How far human-readable text cuts into the bars when the height is not fixed: None
        /// reserves the full text height below or above the bars, Half overlaps by half, Full keeps
        /// the full bar height.
        /// </summary>
        public enum HRTEmbedding
        {
            None,
            Half,
            Full
        };

        public System.Drawing.Color BackColor
        {
            get
            {
                return _barcodeLib.BackColor;
            }
            set
            {
                _barcodeLib.BackColor = value;
            }
        }

        public System.Drawing.Color TextColor
        {
            get
            {
                return _barcodeLib.TextColor;
            }
            set
            {
                _barcodeLib.TextColor = value;
            }
        }

        /// <summary>
        /// Read by HRTMetric through the library, so it changes bar height and top offset at the
        /// next measure or render.
        /// </summary>
        public HRTEmbedding HRTextEmbedding
        {
            get
            {
                return _barcodeLib.HRTextEmbedding;
            }
            set
            {
                _barcodeLib.HRTextEmbedding = value;
            }
        }

        /// <summary>
        /// Chooses whether HRTMetric lays out text at all (None) and whether portions sit at the
        /// top or bottom of the drawn area.
        /// </summary>
        public HumanReadablePosition HRTextPosition
        {
            get
            {
                return _barcodeLib.HRTextPosition;
            }
            set
            {
                _barcodeLib.HRTextPosition = value;
            }
        }

        public BarcodeType BarcodeType
        {
            get
            {
                return _barcodeLib.BarcodeType;
            }
            set
            {
                _barcodeLib.BarcodeType = value;
            }
        }

        public string BarcodeData
        {
            get
            {
                return _barcodeLib.BarcodeText;
            }
            set
            {
                _barcodeLib.BarcodeText = value;
            }
        }

        public BarcodeSize BarcodeSize
        {
            get
            {
                return _barcodeLib.BarcodeSize;
            }
            set
            {
                _barcodeLib.BarcodeSize = value;
            }
        }

        /// <summary>
        /// Only Left and Width are used, added to a portion's background width when that portion
        /// has no bar width of its own.
        /// </summary>
        public Rect HRTextPadding
        {
            get
            {
                return _barcodeLib.HRTextPadding;
            }
            set
            {
                _barcodeLib.HRTextPadding = value;
            }
        }

        /// <summary>
        /// Left plus Width is added beside each checksum portion and to the left and right space
        /// reserved for side portions.
        /// </summary>
        public Rect HRTextCheckSumPadding
        {
            get
            {
                return _barcodeLib.HRTextCheckSumPadding;
            }
            set
            {
                _barcodeLib.HRTextCheckSumPadding = value;
            }
        }

        public FontInfo HRTextFont
        {
            get
            {
                return _barcodeLib.HRTextFont;
            }
            set
            {
                _barcodeLib.HRTextFont = value;
            }
        }

        public FontInfo HRTextCheckSumFont
        {
            get
            {
                return _barcodeLib.HRTextCheckSumFont;
            }
            set
            {
                _barcodeLib.HRTextCheckSumFont = value;
            }
        }

        /// <summary>
        /// Passed through to the library unchanged; this class does not check its range.
        /// </summary>
        public int BarcodeECLevel
        {
            get
            {
                return _barcodeLib.BarcodeECLevel;
            }
            set
            {
                _barcodeLib.BarcodeECLevel = value;
            }
        }

        /// <summary>
        /// Uses the Graphics object's DPI, rounded to whole numbers, as the device resolution for
        /// the private overload.
        /// </summary>
        public System.Drawing.Size MeasureBarcode(Graphics gx, int layoutWidth, int layoutHeight, out bool fixedWidth, out bool fixedHeight)
        {
            return MeasureBarcode(Convert.ToInt32(gx.DpiX), Convert.ToInt32(gx.DpiY), layoutWidth, layoutHeight, out fixedWidth, out fixedHeight);
        }

        /// <summary>
        /// Passes -1 for both layout sizes, so the width comes from the library alone; an invalid
        /// barcode gives 0.
        /// </summary>
        public int GetBarcodeWidth(Graphics gx)
        {
            return GetBarcodeWidth(Convert.ToInt32(gx.DpiX), Convert.ToInt32(gx.DpiY), -1, -1);
        }

        /// <summary>
        /// Draws unrotated-size bars into a new bitmap of the given size at the Graphics object's
        /// resolution; unlike the private overload it does not swap dimensions for 90 or 270 degree
        /// rotation.
        /// </summary>
        public System.Drawing.Bitmap BarcodeToBitmap(Graphics gx, int bitmapWidth, int bitmapHeight, WidgetRotation rotation)
        {
            Bitmap bmp = new Bitmap(bitmapWidth, bitmapHeight);
            bmp.SetResolution(gx.DpiX, gx.DpiY);
            using (Graphics graphics = Graphics.FromImage(bmp))
            {
                graphics.PageUnit = GraphicsUnit.Pixel;
                int resX = Convert.ToInt32(graphics.DpiX);
                int resY = Convert.ToInt32(graphics.DpiY);
                IntPtr hdc = graphics.GetHdc();
                // BarcodeLib draws straight onto the bitmap's device context at origin (0,0); the
                // HDC must be released before the Graphics is disposed or the bitmap is used.
                _barcodeLib.Draw(hdc.ToInt32(), resX, resY, 0, 0, bmp.Height, true, rotation);
                graphics.ReleaseHdc(hdc);
            }

            return bmp;
        }

        /// <summary>
        /// Returns the bar area in device pixels and reports whether the library fixed each
        /// dimension; a zero from the library means the layout size is kept and that dimension is
        /// not fixed.
        /// </summary>
        private System.Drawing.Size MeasureBarcode(int resX, int resY, int layoutWidth, int layoutHeight, out bool fixedWidth, out bool fixedHeight)
        {
            int width;
            int height;
            fixedWidth = false;
            fixedHeight = false;

            // On a validation error the width is 0, which makes RenderBarcode draw nothing and
            // leaves GetBarcodeSize with only the text space.
            if (_barcodeLib.Validate() != BarcodeError.None)
            {
                return new System.Drawing.Size(0, layoutHeight);
            }
            _barcodeLib.GetDrawSize(resX, resY, layoutWidth, layoutHeight, out width, out height);
            // A non-zero size means the library chose that dimension itself; fixedHeight later
            // makes HRTMetric add text height on top of the bars instead of taking it from them.
            if (width > 0) fixedWidth = true;
            if (height > 0) fixedHeight = true;

            // Example: GetDrawSize gives width 420 and height 0 with layoutHeight 150, so the
            // result is 420 by 150 with fixedWidth true and fixedHeight false.
            return new System.Drawing.Size(width, height == 0 ? layoutHeight : height);
        }

        /// <summary>
        /// Same validation and library call as MeasureBarcode but returns only the width, ignoring
        /// the height.
        /// </summary>
        private int GetBarcodeWidth(int resX, int resY, int layoutWidth, int layoutHeight)
        {
            int width;
            int height;

            if (_barcodeLib.Validate() != BarcodeError.None)
            {
                return 0;
            }
            _barcodeLib.GetDrawSize(resX, resY, layoutWidth, layoutHeight, out width, out height);

            return width;
        }

        /// <summary>
        /// Creates the bitmap the bars are drawn into for on-screen or printed rendering, in device
        /// pixels at the given resolution.
        /// </summary>
        private Bitmap BarcodeToBitmap(float dpiX, float dpiY, int bitmapWidth, int bitmapHeight, WidgetRotation rotation)
        {
            Bitmap bmp;

            // For quarter turns the bitmap's width and height and its DPI pair are swapped so the
            // rotated bars fill it.
            if (rotation == WidgetRotation.Rotation90 || rotation == WidgetRotation.Rotation270)
            {
                bmp = new Bitmap(bitmapHeight, bitmapWidth);
                bmp.SetResolution(dpiY, dpiX);
            }
            else
            {
                bmp = new Bitmap(bitmapWidth, bitmapHeight);
                bmp.SetResolution(dpiX, dpiY);
            }

            using (Graphics graphics = Graphics.FromImage(bmp))
            {
                graphics.PageUnit = GraphicsUnit.Pixel;
                //render bitmap
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                int resX = Convert.ToInt32(graphics.DpiX);
                int resY = Convert.ToInt32(graphics.DpiY);
                IntPtr hdc = graphics.GetHdc();
                // The height passed is the unswapped bitmapHeight, so for quarter turns the
                // library receives the bar height before rotation.
                _barcodeLib.Draw(hdc.ToInt32(), resX, resY, 0, 0, bitmapHeight, true, rotation);
                graphics.ReleaseHdc(hdc);
            }

            return bmp;
        }

        /// <summary>
        /// Returns BarcodeError.None when the data suits the current type; measuring and rendering
        /// call the same check before asking for sizes.
        /// </summary>
        public BarcodeError Validate()
        {
            return _barcodeLib.Validate();
        }

        /// <summary>
        /// Math.Round defaults to banker's rounding, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        private static int DoubleToPixels(double value)
        {
            return (int)Math.Round(value);
        }

        /// <summary>
        /// Gives the full drawn size in device-independent units, text included, using the same
        /// steps as RenderBarcode but drawing nothing.
        /// </summary>
        public System.Windows.Size GetBarcodeSize(int deviceResX, int deviceResY, Rect bounds)
        {
            bool fixedWidth;    // not relevant, we do not adjust barcode dimention on screen drawing
            bool fixedHeight;   // not relevant, we do not adjust barcode dimention on screen drawing

            // Converts the bounds from device-independent units to device pixels; bounds exactly
            // Consts.DipsPerInch wide at 300 dpi gives 300 pixels.
            int layoutWidth = DoubleToPixels(bounds.Width * deviceResX / Consts.DipsPerInch);   // this way becuse device resolution may not be 96 dpi
            int layoutHeight = DoubleToPixels(bounds.Height * deviceResY / Consts.DipsPerInch);   // this we need because device resolution may not be 96 dpi
            System.Drawing.Size sz = MeasureBarcode(deviceResX, deviceResY, layoutWidth, layoutHeight, out fixedWidth, out fixedHeight);
            System.Windows.Size szBars = ToDeviceIndependentUnits(sz, deviceResX, deviceResY);
            // The bar size is converted back to device-independent units first, since HRTMetric
            // works in those units.
            HRTMetric hrtMetric = new HRTMetric(_barcodeLib, deviceResX, deviceResY, szBars, fixedHeight, _barcodeLib.HRTextFont,_barcodeLib.HRTextCheckSumFont, _barcodeLib.HRTextPosition, _barcodeLib.HRTextEmbedding,_barcodeLib.HRTextPadding,_barcodeLib.HRTextCheckSumPadding, TextColor);
            return new System.Windows.Size(hrtMetric.TotalBarcodeWidth, hrtMetric.TotalBarcodeHeight);
        }

        /// <summary>
        /// Draws the background, the bars and any human-readable portions into bounds; bounds and
        /// the result are in device-independent units, while the bars are built in device pixels.
        /// </summary>
        public void RenderBarcode(DrawingContext dc, int deviceResX, int deviceResY, Rect bounds, WidgetRotation rotation, bool isPrinting = false)
        {
            bool fixedWidth;    // not relevant, we do not adjust barcode dimention on screen drawing 
            bool fixedHeight;   // not relevant, we do not adjust barcode dimention on screen drawing

            int layoutWidth = DoubleToPixels(bounds.Width * deviceResX / Consts.DipsPerInch);   // this way becuse device resolution may not be 96 dpi
            int layoutHeight = DoubleToPixels(bounds.Height * deviceResY / Consts.DipsPerInch);   // this we need because device resolution may not be 96 dpi
            System.Drawing.Size sz = MeasureBarcode(deviceResX, deviceResY, layoutWidth, layoutHeight, out fixedWidth, out fixedHeight);

            // An invalid barcode measures as width 0, so nothing, not even the background, is
            // drawn.
            if (sz.Width == 0 || sz.Height == 0)
            {
                return;
            }
            System.Windows.Size szBars = ToDeviceIndependentUnits(sz, deviceResX, deviceResY);
            HRTMetric hrtMetric = new HRTMetric(_barcodeLib, deviceResX, deviceResY, szBars, fixedHeight, _barcodeLib.HRTextFont,_barcodeLib.HRTextCheckSumFont, _barcodeLib.HRTextPosition,_barcodeLib.HRTextEmbedding, _barcodeLib.HRTextPadding, _barcodeLib.HRTextCheckSumPadding, TextColor);

            // The background rect starts at the bounds' top-left corner and takes the metric's
            // total size, which may differ from bounds.
            Rect rcBarcode = new Rect(bounds.X, bounds.Y, hrtMetric.TotalBarcodeWidth, hrtMetric.TotalBarcodeHeight);
            SolidColorBrush bgBrush = new SolidColorBrush();
            bgBrush.Color = System.Windows.Media.Color.FromRgb(BackColor.R, BackColor.G, BackColor.B);
            FillBackground(dc, bgBrush, rcBarcode);

            // ******************** draw bars 
            int drawBarsHeight = DoubleToPixels(hrtMetric.ActualBarsHeight * deviceResY / Consts.DipsPerInch);
            // Text embedding or fixed text height can leave no room for bars; then the background
            // stays but no bars or text are drawn.
            if (drawBarsHeight <= 0)
            {
                return;
            }
            // Bars sit after the left text space and below any top text; the width is the measured
            // bar width and the height the rounded bar height in device-independent units.
            Rect rcActBars = new Rect(bounds.Left + hrtMetric.LeftOffset, bounds.Top + hrtMetric.TopOffset, szBars.Width, DoubleToPixels(hrtMetric.ActualBarsHeight));

            TransformGroup transformGroup = new TransformGroup();

            // Each case rotates around the origin, then translates so the rotated rect lands back
            // on the bars' original place; the rect is moved to the origin, with width and height
            // swapped for quarter turns, because the transform now gives its position.
            switch (rotation)
            {
                // After a 90 degree turn the content extends to negative x, so shifting by the
                // rect's right edge and top brings it back inside.
                case WidgetRotation.Rotation90:
                    transformGroup.Children.Add(new RotateTransform(90.0));
                    transformGroup.Children.Add(new TranslateTransform(rcActBars.Right, rcActBars.Top));
                    rcActBars = new Rect(0, 0, rcActBars.Height, rcActBars.Width);
                    break;
                // A half turn flips both axes, so the shift uses the right and bottom edges.
                case WidgetRotation.Rotation180:
                    transformGroup.Children.Add(new RotateTransform(180.0));
                    transformGroup.Children.Add(new TranslateTransform(rcActBars.Right, rcActBars.Bottom));
                    rcActBars = new Rect(0, 0, rcActBars.Width, rcActBars.Height);
                    break;
                // A 270 degree turn extends the content to negative y, so the shift uses the left
                // and bottom edges.
                case WidgetRotation.Rotation270:
                    transformGroup.Children.Add(new RotateTransform(270.0));
                    transformGroup.Children.Add(new TranslateTransform(rcActBars.Left, rcActBars.Bottom));
                    rcActBars = new Rect(0, 0, rcActBars.Height, rcActBars.Width);
                    break;
            }

            // The transform is pushed before drawing and popped in finally so a failure while
            // drawing the bitmap does not leave it on the context for the text drawn later.
            dc.PushTransform(transformGroup);
        
            try
            {
                // The bitmap is disposed after drawing; the height passed is the bar height in
                // device pixels, not the total with text.
                using (Bitmap bmp = BarcodeToBitmap((float)deviceResX, (float)deviceResY, sz.Width, drawBarsHeight, rotation))
                {
                    // Only printing of unrotated linear barcodes other than Code128Auto and QRCode
                    // goes through the pattern path; every other case draws the bitmap as an image
                    // scaled into the bar rect.
                    if (rotation == WidgetRotation.Rotation0 && BarcodeType != BarcodeType.Code128Auto && BarcodeType != BarcodeType.QRCode && isPrinting == true)
                        DrawBarcodeUsingPattern(bmp, dc, deviceResX, deviceResY, rcActBars);
                    else
                    {
                        BitmapSource bmpSrc = ConvertGDIBitmap(bmp);
                        dc.DrawImage(bmpSrc, rcActBars);
                    }
                }
            }
            finally
            {
                dc.Pop();
            }

            // ******************** draw human readable portion(s)
            if (_barcodeLib.HRTextPosition != HumanReadablePosition.None)
            {
                int nCount = hrtMetric.PortionsCount;
                for (int i = 0; i < nCount; ++i)
                {
                    Rect textBgRect = hrtMetric.GetPortionRect(i);
                    textBgRect.Offset(bounds.Left, bounds.Top);
                    // A single portion's background spans exactly the bar width at the bars' left
                    // offset, keeping the portion's own y and height.
                    if (hrtMetric.PortionsCount == 1)
                    {
                        textBgRect = new Rect(bounds.Left + hrtMetric.LeftOffset, textBgRect.Y, szBars.Width, textBgRect.Height);
                    }
                    else
                    {
                        // With several portions the background grows by one pixel, upward for top
                        // text and downward otherwise.
                        if (_barcodeLib.HRTextPosition == HumanReadablePosition.Top)
                            textBgRect = new Rect(textBgRect.X, textBgRect.Y - 1, textBgRect.Width, textBgRect.Height + 1);
                        else
                            textBgRect = new Rect(textBgRect.X, textBgRect.Y, textBgRect.Width, textBgRect.Height + 1); // Extra pixel to account for the decender in the font
                    }
                    FillBackground(dc, bgBrush, textBgRect);

                    FormattedText portionText = hrtMetric.GetPortionText(i);
                    System.Windows.Point drawPt = textBgRect.Location;
                    // Centres the text inside its background; Math.Max keeps it from starting left
                    // of or above the rect when the text is larger.
                    System.Windows.Point drawPtText = new System.Windows.Point(drawPt.X + Math.Max(0, textBgRect.Width / 2 - portionText.Width / 2),
                                             textBgRect.Location.Y + Math.Max(0, textBgRect.Height / 2 - portionText.Height / 2));
                    // Top text is raised two units after centring.
                    if (_barcodeLib.HRTextPosition == HumanReadablePosition.Top)
                        drawPtText.Y -= 2;

                    SolidColorBrush textBrush = new SolidColorBrush();
                    textBrush.Color = System.Windows.Media.Color.FromRgb(TextColor.R, TextColor.G, TextColor.B);
                    // The text is turned into a geometry and filled with the text colour, with no
                    // outline pen.
                    Geometry geometry = portionText.BuildGeometry(drawPtText);
                    dc.DrawGeometry(textBrush, null, geometry);
                }
            }
        }
        /// <summary>
        /// Rebuilds bars from the first pixel row as runs of black and white and draws them one
        /// device pixel high per bitmap row, so bar edges fall on whole device pixels when
        /// printing.
        /// </summary>
        private void DrawBarcodeUsingPattern(Bitmap bmp, DrawingContext dc, int resX, int resY, Rect rcBarcode)
        {
            // int.MaxValue never matches +1 or -1, so the first pixel always starts a new run.
            int c = int.MaxValue;
            List<int> pattern = new List<int>();
            for (int x = 0; x < bmp.Width; x++)
            {
                var cl = bmp.GetPixel(x, 0);
                // Only pure black (R + G + B is 0) counts as bar (+1); anything else counts as
                // space (-1). A row black, black, white, black gives runs 2, -1, 1.
                int r = cl.R + cl.G + cl.B == 0 ? 1 : -1;
                if (c != r) pattern.Add(0);
                pattern[pattern.Count - 1] += r;
                c = r;
            }

            // Scales device-independent units down to device pixels so the rectangles below can be
            // given in pixels.
            dc.PushTransform(new ScaleTransform(Consts.DipsPerInch / resX, Consts.DipsPerInch / resY));

            // The bar rect's origin is turned into device pixels to match the scaled coordinate
            // space.
            int barcodeX = DoubleToPixels(rcBarcode.Left * resX / Consts.DipsPerInch);    //this way becuse device resolution may not be 96 dpi
            int barcodeY = DoubleToPixels(rcBarcode.Top * resY / Consts.DipsPerInch);     //this way becuse device resolution may not be 96 dpi

            // Every bitmap row repeats the first row's run pattern, so each of the bmp.Height rows
            // is drawn the same way.
            for (int y = 0; y < bmp.Height; y++)
            {
                var barX = 0;
                for (int p = 0; p < pattern.Count; p++)
                {
                    var width = pattern[p];
                    // A positive run is a black bar and a negative run white space; the absolute
                    // value is the run's width in pixels.
                    byte rgb = (byte)(width > 0 ? 0 : 255);
                    dc.DrawRectangle(new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, rgb, rgb, rgb)),
                        null, new Rect(barcodeX + barX, barcodeY + y, Math.Abs(width), 1));
                    barX += Math.Abs(width);
                }
            }
            dc.Pop();
        }

        /// <summary>
        /// Wraps the GDI bitmap's locked pixel buffer as a WPF BitmapSource with the bitmap's size
        /// and DPI, reading the bytes as Bgr32.
        /// </summary>
        private BitmapSource ConvertGDIBitmap(Bitmap bmp)
        {
            System.Drawing.Imaging.BitmapData bitmapData = bmp.LockBits(
              new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
              System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat);

            BitmapSource bitmapSource = BitmapSource.Create(
                bmp.Width,
                bmp.Height,
                bmp.HorizontalResolution,
                bmp.VerticalResolution,
                PixelFormats.Bgr32,
                null,
                bitmapData.Scan0,
                bitmapData.Stride * bmp.Height,
                bitmapData.Stride);

            // The bits stay locked only while the source is created; the caller disposes the
            // Bitmap after drawing.
            bmp.UnlockBits(bitmapData);

            return bitmapSource;
        }

        private void FillBackground(DrawingContext dc, SolidColorBrush brush, Rect rect)
        {
            dc.DrawRectangle(brush, null, rect);
        }

        /// <summary>
        /// Pixels to device-independent units: 300 pixels at 300 dpi gives Consts.DipsPerInch
        /// units.
        /// </summary>
        private System.Windows.Size ToDeviceIndependentUnits(System.Drawing.Size sz, int resX, int resY)
        {
            return new System.Windows.Size(sz.Width * Consts.DipsPerInch / resX, sz.Height * Consts.DipsPerInch / resY);
        }
    }

    /// <summary>
    /// methods and properties related to HRT (human readable text) rendering
    /// </summary>
    internal class HRTMetric
    {
        /// <summary>
        /// MaxAllowedTextHeight multiplies the bar height by this, so 50 units of bars allow text
        /// up to 30 units high.
        /// </summary>
        public const double TextHeightToBarsHeightRatio = 0.6;

        private HRTPortion[] _hrtportions;
        private System.Windows.Size _bars;
        /// <summary>
        /// True when the library set the bar height itself; then text is added above or below the
        /// bars instead of taken out of them.
        /// </summary>
        bool _fixedHeight;
        private BarcodeRenderer.HRTEmbedding _embedding;
        private HumanReadablePosition _position;
        private Rect _padding;
        private Rect _checkSumPadding;

        /// <summary>
        /// Builds one HRTPortion for each portion the library reports, shrinks each font until its
        /// text fits, and with several portions brings all of them to the smallest resulting size.
        /// The colour only builds the brush for FormattedText; padding and checksum padding are
        /// kept for later layout.
        /// </summary>
        public HRTMetric(BarcodeLib barcodeLib, int ResX, int ResY, System.Windows.Size szBars, bool fixedHeight, FontInfo hrtFont,FontInfo hrtCheckSumFont, HumanReadablePosition position, BarcodeRenderer.HRTEmbedding embedding, Rect padding, Rect checkSumPadding, System.Drawing.Color TextColor)
        {
            _bars = szBars;
            _fixedHeight = fixedHeight;
            _embedding = embedding;
            _position = position;
            _padding = padding;
            _checkSumPadding = checkSumPadding;
            SolidColorBrush _textBrush = new SolidColorBrush();
            _textBrush.Color = System.Windows.Media.Color.FromRgb(TextColor.R, TextColor.G, TextColor.B);
                
            // The array length fixes PortionsCount; zero portions leaves every space and height at
            // 0.
            int nPortionsCount = barcodeLib.HRTPortionsCount;
            _hrtportions = new HRTPortion[nPortionsCount];
            // A lone portion always uses the main font and skips the shared smallest-size step.
            if (nPortionsCount == 1)
            {
                InitHRTPortion(barcodeLib, 0, ResX, ResY);
                CalcHRTextMetric(_hrtportions[0], hrtFont, _textBrush);
                return;
            }

            for (int i = 0; i < nPortionsCount; i++)
            {
                InitHRTPortion(barcodeLib, i, ResX, ResY);
                if (_hrtportions[i].IsCheckSum)                  
                {
                    CalcHRTextMetric(_hrtportions[i], hrtCheckSumFont, _textBrush);
                }
                else
                {
                    CalcHRTextMetric(_hrtportions[i], hrtFont, _textBrush);
                }
            }
            // Equalising the sizes keeps main and checksum text the same size after each was
            // shrunk separately; e.g. sizes 16 and 12 both become 12.
            double minFontSize = GetSmallestFontSize();
            // double.MaxValue comes back only when there are no portions, so the update loop is
            // skipped.
            if (minFontSize < double.MaxValue)
            {
                for (int i = 0; i < nPortionsCount; i++)
                {
                    UpdateHRTextMetric(_hrtportions[i], minFontSize);
                }
            }
        }

        public int PortionsCount
        {
            get
            {
                return _hrtportions.Length;
            }
        }

        /// <summary>
        /// Without text, the width is the bar width alone; otherwise it adds the widest left and
        /// right side text.
        /// </summary>
        public double TotalBarcodeWidth
        {
            get
            {
                if (_position == HumanReadablePosition.None)
                    return _bars.Width;
                return _bars.Width + LeftSpace + RightSpace;
            }
        }

        /// <summary>
        /// Text height is added only when the bar height is fixed; otherwise text fits inside the
        /// measured height and ActualBarsHeight shrinks instead.
        /// </summary>
        public double TotalBarcodeHeight
        {
            get
            {
                if (_fixedHeight && _position != HumanReadablePosition.None)
                    return _bars.Height + MaxHRTHeight;
                return _bars.Height;
            }
        }

        /// <summary>
        /// The part of the measured height left for bars. Example with unfixed height, bars 60 and
        /// text 12: embedding None gives 48, Half gives 54, Full gives 60.
        /// </summary>
        public double ActualBarsHeight
        {
            get
            {
                if (_fixedHeight)
                {
                    return _bars.Height;
                }

                if (_position == HumanReadablePosition.None)
                {
                    return _bars.Height;
                }

                // Half and Full overlap text on the bars; Half keeps half the text height as room.
                if (_embedding == BarcodeRenderer.HRTEmbedding.None)
                {
                    return _bars.Height - MaxHRTHeight;
                }
                else if (_embedding == BarcodeRenderer.HRTEmbedding.Half)
                {
                    return _bars.Height - MaxHRTHeight / 2f;
                }
                else
                {
                    return _bars.Height;
                }
            }
        }
        
        public double LeftOffset
        {
            get
            {
                return LeftSpace;
            }
        }

        /// <summary>
        /// How far the bars start below the drawn area's top: only top-positioned text pushes them
        /// down, by the full text height when the height is fixed or embedding is None, by half for
        /// Half, and not at all for Full.
        /// </summary>
        public double TopOffset
        {
            get
            {
                if (_position == HumanReadablePosition.Top)
                {
                    {
                        if (_fixedHeight)
                        {
                            return MaxHRTHeight;
                        }
                        if (_embedding == BarcodeRenderer.HRTEmbedding.None)
                        {
                            return MaxHRTHeight;
                        }
                        else if (_embedding == BarcodeRenderer.HRTEmbedding.Half)
                        {
                            return MaxHRTHeight / 2f;
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// The widest left-side (Position 1) portion plus checksum padding Left + Width; 0 when no
        /// left portion has width.
        /// </summary>
        public double LeftSpace
        {
            get
            {
                if (_position == HumanReadablePosition.None)
                    return 0;

                double nLeftSpace = 0;
                for (int i = 0; i < _hrtportions.Length; ++i)
                {
                    nLeftSpace = Math.Max(nLeftSpace, _hrtportions[i].LeftSpace);
                }

                // Padding is added only when some side text exists, so barcodes without checksum
                // side text get no side space.
                if (nLeftSpace > 0)
                    nLeftSpace += _checkSumPadding.Left + _checkSumPadding.Width;

                return nLeftSpace;
            }
        }

        public double RightSpace
        {
            get
            {
                if (_position == HumanReadablePosition.None)
                    return 0;

                double nRightSpace = 0;
                for (int i = 0; i < _hrtportions.Length; ++i)
                {
                    nRightSpace = Math.Max(nRightSpace, _hrtportions[i].RightSpace);
                }

                if (nRightSpace > 0)
                    nRightSpace += _checkSumPadding.Left + _checkSumPadding.Width;

                return nRightSpace;
            }
        }

        /// <summary>
        /// The tallest portion's text height; 0 when there are no portions.
        /// </summary>
        public double MaxHRTHeight
        {
            get
            {
                double nMaxHRTHeight = 0;
                for (int i = 0; i < _hrtportions.Length; ++i)
                {
                    nMaxHRTHeight = Math.Max(nMaxHRTHeight, _hrtportions[i].HRTSpace);
                }
                return nMaxHRTHeight;
            }
        }

        /// <summary>
        /// Text may not be taller than this fraction of the measured bar height; CalcHRTextMetric
        /// shrinks fonts to stay under it.
        /// </summary>
        public double MaxAllowedTextHeight
        {
            get
            {
                return _bars.Height * TextHeightToBarsHeightRatio;
            }
        }

        public FormattedText GetPortionText(int index)
        {
            return _hrtportions[index].FormattedText;
        }

        /// <summary>
        /// Places one portion relative to the drawn area's top-left, in device-independent units:
        /// left-side portions at x 0, right-side portions after the bars, main portions centred
        /// over their own bar width or over all bars.
        /// </summary>
        public Rect GetPortionRect(int index)
        {
            double x = 0;
            double y = 0;

            HRTPortion hrtPortion = _hrtportions[index];
            System.Windows.Size sz = hrtPortion.BackgroundSize;
            // we need to adjust backgroud size to avoid text clipping
            if (hrtPortion.IsCheckSum)
            {
                // Checksum backgrounds get checksum padding; main portions with no own width get
                // the main padding.
                sz.Width += _checkSumPadding.Left + _checkSumPadding.Width;
            }
            else if (hrtPortion.Width == 0)
            {
                sz.Width += _padding.Left + _padding.Width;
            }

            // Position 1 is left-side text, 2 right-side text, and any other value a portion under
            // or over the bars.
            if (hrtPortion.Position == 1)
            {
                x = 0;
            }
            else if (hrtPortion.Position == 2)
            {
                x = LeftSpace + _bars.Width;
            }
            else
            {
                double barWidth = hrtPortion.Width == 0 ? _bars.Width : hrtPortion.Width;
                x = LeftSpace + hrtPortion.OffsetX + Math.Max(0, barWidth / 2 - sz.Width / 2);
            }
            // Bottom text sits so the portion's bottom meets the total height; Top or any other
            // position uses y 0.
            if (_position == HumanReadablePosition.Bottom)
            {
              y = TotalBarcodeHeight - _hrtportions[index].HRTSpace;
            }
            else
            {
                y = 0;
            }

            return new Rect(x, y, sz.Width, sz.Height);
        }

        /// <summary>
        /// Reads one portion's text and placement from the library and converts pixel offsets and
        /// widths to device-independent units, storing the portion in the array slot at index.
        /// </summary>
        private HRTPortion InitHRTPortion(BarcodeLib barcodeLib, int index, int ResX, int ResY)
        {
            string text;
            int offsetX, width, position;
            barcodeLib.GetHRTInfo(index, out offsetX, out width, out text, out position);

            _hrtportions[index] = new HRTPortion();
            _hrtportions[index].Text = text;
            // Integer arithmetic truncates: offset 100 at 300 dpi gives 9600 / 300 = 32, and 101
            // also gives 32; zero or negative values become 0.
            _hrtportions[index].OffsetX = offsetX > 0 ? (offsetX * 96 / ResX) : 0;    // We need xxx / ResX * 96 and this way because ResX is not 96 leways
            _hrtportions[index].Width = width > 0 ? (width * 96 / ResX) : 0;
            _hrtportions[index].Position = position;
            return _hrtportions[index];
        }

        /// <summary>
        /// Formats the portion's text, then lowers its font size until it fits the portion's width
        /// (or all bars when it has none) and MaxAllowedTextHeight.
        /// </summary>
        private void CalcHRTextMetric(HRTPortion portion, FontInfo fnt, SolidColorBrush textBrush)
        {
            System.Drawing.Size sz = portion.CalcFormattedTextMetrics(fnt, "en-us", textBrush);

            double maxWidth = portion.Width == 0 ? _bars.Width : portion.Width;
            // Each pass scales the font by the tighter of the two ratios; since sizes are
            // whole-number Sizes, a pass can still not fit and the loop repeats.
            while (!TestFormattedTextFit(sz, maxWidth, MaxAllowedTextHeight))
            {
                // Example: text 200 by 20 with room 100 by 30 gives ratios 0.5 and 1.5, so the
                // font size is halved.
                double sizeRatio = Math.Min(maxWidth / sz.Width, MaxAllowedTextHeight / sz.Height);
                if (sizeRatio == 0)
                {
                    return;
                }

                System.Drawing.Size szUpdated = portion.SetFormattedFontSize(portion.FontSize * sizeRatio);
                // An unchanged size means shrinking made no progress, so the loop stops instead of
                // repeating forever.
                if (szUpdated.Equals(sz))
                {
                    break;
                }
                sz = szUpdated;
            }
        }

        /// <summary>
        /// Both limits are inclusive: a size equal to the maximum fits.
        /// </summary>
        private bool TestFormattedTextFit(System.Drawing.Size formattedTextSz, double maxWidth, double maxHeight)
        {
            if ((formattedTextSz.Width > maxWidth) || (formattedTextSz.Height > maxHeight))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts at double.MaxValue so any portion's size is smaller.
        /// </summary>
        private double GetSmallestFontSize()
        {
            double minFontSize = double.MaxValue;
            for (int i = 0; i < _hrtportions.Length; ++i)
            {
                minFontSize = Math.Min(_hrtportions[i].FontSize, minFontSize);
            }
            return minFontSize;
        }

        /// <summary>
        /// Only larger fonts are changed, so portions are shrunk but never enlarged.
        /// </summary>
        private void UpdateHRTextMetric(HRTPortion portion, double minFontSize)
        {
            if (portion.FontSize <= minFontSize)
            {
                return;
            }
            portion.SetFormattedFontSize(minFontSize);
        }


    }

    /// <summary>
    /// HRTPortion class.
    /// </summary>
    internal class HRTPortion
    {
        /// <summary>
        /// Whole-number width and height of the formatted text, refreshed by CalcTextSize after
        /// every font change; LeftSpace, RightSpace, HRTSpace and BackgroundSize read it.
        /// </summary>
        private System.Drawing.Size _sizeText;
        private FormattedText _formattedText;
        private double _fontSize;

        public HRTPortion()
        {
            this.Text = "";
            _sizeText = new System.Drawing.Size();
            _fontSize = 0;
        }

        public string Text { get; set; }
        public FormattedText FormattedText
        {
            get
            {
                return _formattedText;
            }
        }
        public double FontSize
        {
            get
            {
                return _fontSize;
            }
        }
        public double OffsetX { get; set; }
        public double Width { get; set; }
        public int Position { get; set; }

        /// <summary>
        /// Left-side portions (Position 1) report their text width as space to reserve on the left;
        /// others report 0.
        /// </summary>
        public int LeftSpace
        {
            get
            {
                if (this.Position == 1) return _sizeText.Width;

                return 0;
            }
        }

        public int RightSpace
        {
            get
            {
                if (this.Position == 2) return _sizeText.Width;
                
                return 0;
            }
        }

        /// <summary>
        /// Any non-zero Position counts as checksum text, so both side portions use the checksum
        /// font and padding.
        /// </summary>
        public bool IsCheckSum
        {
            get
            {
                if(this.Position != 0) return true;
                return false;
            }
        }

        /// <summary>
        /// Height the portion needs, taken from the last text measurement.
        /// </summary>
        public int HRTSpace
        {
            get
            {
                return _sizeText.Height;
            }
        }

        /// <summary>
        /// A portion with its own bar width uses that width for its background; otherwise the text
        /// width is used.
        /// </summary>
        public System.Windows.Size BackgroundSize
        {
            get
            {
                if (this.Width == 0)
                    return new System.Windows.Size(_sizeText.Width, _sizeText.Height);

                return new System.Windows.Size(this.Width, _sizeText.Height);
            }
        }

        /// <summary>
        /// Creates the formatted text from the font, then measures it; must run before
        /// SetFormattedFontSize can have any effect.
        /// </summary>
        public System.Drawing.Size CalcFormattedTextMetrics(FontInfo fnt, string culture, SolidColorBrush textBrush)
        {
            // Points to pixels at 96 per inch: 12 points gives 12 * 96 / 72 = 16.
            _fontSize = fnt.SizeInPoints * 96 / 72; // font size in points to pixels
            _formattedText = new FormattedText(this.Text, System.Globalization.CultureInfo.GetCultureInfo(culture), System.Windows.FlowDirection.LeftToRight, fnt.Typeface, _fontSize, textBrush);

            CalcTextSize();

            return _sizeText;
        }

        /// <summary>
        /// Applies a new size and re-measures; with no formatted text yet or a size of zero or
        /// less, the size stays and the same measurement is returned, which ends the shrink loop.
        /// </summary>
        public System.Drawing.Size SetFormattedFontSize(double newSize)
        {
            
            // Both checks guard the size change only; the re-measure below runs either way.
            if( (_formattedText != null) && ( newSize > 0) )
            {
                _fontSize = newSize;
                _formattedText.SetFontSize(newSize);
            }
            CalcTextSize();
            return _sizeText;
        }

        /// <summary>
        /// Whole-number sizes come from Convert.ToInt32, which rounds halves to even.
        /// </summary>
        private void CalcTextSize()
        {
            if (_formattedText != null)
            {
                // Blank or whitespace-only text takes the baseline as its height instead of full
                // height plus the overhang below it.
                if (string.IsNullOrEmpty(this.Text.Trim()))
                {
                    _sizeText = new System.Drawing.Size(Convert.ToInt32(_formattedText.Width), Convert.ToInt32(_formattedText.Baseline));
                }
                else
                {
                    _sizeText = new System.Drawing.Size(Convert.ToInt32(_formattedText.Width), Convert.ToInt32(_formattedText.Height + _formattedText.OverhangAfter));
                }
            }
            else
            {
                _sizeText = new System.Drawing.Size(0, 0);
            }
        }
    }

    /// <summary>
    /// Postnet barcode without human-readable text or error-correction level; the data holds the
    /// ZIP code.
    /// </summary>
    public class PostnetBarcodeRenderer : BarcodeRenderer
    {
        /// <summary>
        /// The rotation argument is not passed on or stored; data starts empty until ZipCode is
        /// set.
        /// </summary>
        public PostnetBarcodeRenderer(WidgetRotation rotation)
            : base(BarcodeType.Postnet, "", BarcodeSize.Small, HumanReadablePosition.None, 0)
        {
        }

        public PostnetBarcodeRenderer(string text, WidgetRotation rotation)
            : base(BarcodeType.Postnet, text, BarcodeSize.Small, HumanReadablePosition.None, 0)
        {
        }

        public string ZipCode
        {
            get
            {
                return BarcodeData;
            }
            set
            {
                BarcodeData = value;
            }
        }
    }

    /// <summary>
    /// Intelligent Mail barcode whose data is built from the barcode identifier, service type,
    /// mailer id and routing code; the first three are kept so the route can be replaced later.
    /// </summary>
    public class IMailBarcodeRenderer : BarcodeRenderer
    {
        string _bcid;
        string _service_id;
        string _mailer_id;

        /// <summary>
        /// Validation runs inside the base constructor call, so invalid parts throw before any
        /// field is set.
        /// </summary>
        public IMailBarcodeRenderer(string bcid, string service_id, string mailer_id, string route, WidgetRotation rotation)
            : base(BarcodeType.IMail, ConstructIMailData(bcid, service_id, mailer_id, route), BarcodeSize.Small, HumanReadablePosition.None, 0)
        {
            _bcid = bcid;
            _service_id = service_id;
            _mailer_id = mailer_id;
        }

        /// <summary>
        /// Write-only: rebuilds the full data string from the stored parts and the new route.
        /// </summary>
        public string Route
        {
            set
            {
                BarcodeData = ConstructIMailData(_bcid, _service_id, _mailer_id, value);
            }
        }

        /// <summary>
        /// Joins the parts with zero padding so the part before the route is always 20 characters:
        /// 2 + 3 + 15.
        /// </summary>
        static string ConstructIMailData(string bcid, string service_id, string mailer_id, string route)
        {
            // Only the lengths are checked, not the characters; a mailer id must be 6 or 9 long.
            if (bcid.Length != 2 || service_id.Length != 3 || !(mailer_id.Length == 6 || mailer_id.Length == 9))
            {
                throw new ArgumentException("Intelligent Mail Barcode parameters are invalid.");
            }

            StringBuilder bld = new StringBuilder();
            bld.AppendFormat("{0}{1}{2}", bcid, service_id, mailer_id);

            // A 6-character mailer id gets 9 zeros and a 9-character one gets 6, filling 15
            // characters in both cases.
            string zeroPad = new String('0', 15 - mailer_id.Length);
            bld.Append(zeroPad);

            // The route is appended as given, without a length check; an empty route adds nothing.
            bld.Append(route);

            return bld.ToString();
        }
    }
}
