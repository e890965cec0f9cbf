/*
 * Wraps a native barcode library behind the IBarcodeEngine interface and adds unit-conversion
 * helpers between inches, points and scaled pixels. Each public engine call copies a
 * BarcodeDrawingParameters into a native TBarcodeEngine struct, calls one native entry point, then
 * releases the struct's unmanaged text buffer and GC handle with FreeEngine. Fit checks and origin
 * placement combine the native barcode size with alignment gaps and the width of the outrigger
 * digit measured in the chosen font. Text-part layout splits the human-readable string per barcode
 * type and positions each piece using native UPC/EAN metrics, so it relies on the same resolution
 * as the drawing call.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Windows.Helpers;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Extension methods that scale between physical units and scaled pixels: pixels are physical
    /// size times DPI, divided by the resolution's Scale factor.
    /// </summary>
    public static class WindowsResolutionHelper
    {
        /// <summary>
        /// Example: 0.5 inch with DPI 300 and Scale 2 gives 0.5 * 300 / 2 = 75 scaled pixels; a
        /// Scale of zero divides by zero.
        /// </summary>
        public static float ToScaledPixelFromInches(this float inches, IResolution resolution)
        {
            return (inches * resolution.DPI) / resolution.Scale;
        }

        public static float ToScaledPixelFromPoints(this float points, IResolution resolution)
        {
            // Points are 1/72 inch, so 36 points with DPI 300 and Scale 2 become 36 / 72 * 300 / 2
            // = 75 scaled pixels.
            return (points / 72f) * resolution.DPI / resolution.Scale;
        }

        public static float ToPointsFromScaledPixels(this float pixels, IResolution resolution)
        {
            // Inverse of ToScaledPixelFromPoints: 75 pixels with Scale 2 and DPI 300 give 75 * 2 /
            // 300 * 72 = 36 points.
            return (pixels * resolution.Scale / resolution.DPI) * 72f;
        }

        public static DYMOPoint ToScaledPixelFromInches(this DYMOPoint point, IResolution resolution)
        {
            // Multiplies by DPI and by the reciprocal of Scale, which matches the float overload
            // as long as the DYMO types scale every coordinate by the same factor.
            return point * resolution.DPI * (1f / resolution.Scale);
        }

        public static DYMOSize ToScaledPixelFromInches(this DYMOSize size, IResolution resolution)
        {
            return size * resolution.DPI * (1f / resolution.Scale);
        }

        public static DYMORect ToScaledPixelFromInches(this DYMORect rect, IResolution resolution)
        {
            return rect * resolution.DPI * (1f / resolution.Scale);
        }

        public static DYMOPoint ToInchFromScaledPixel(this DYMOPoint point, IResolution resolution)
        {
            // Inverse of the inch-to-pixel form: divides by DPI and multiplies by Scale, so a
            // round trip returns the original point up to float rounding.
            return point * (1f / resolution.DPI) * resolution.Scale;
        }

        public static DYMORect ToInchFromScaledPixel(this DYMORect rect, IResolution resolution)
        {
            return rect * (1f / resolution.DPI) * resolution.Scale;
        }

        /// <summary>
        /// Builds a WPF Rect from the top-left corner and size; WPF throws for negative width or
        /// height, so the rect must not be inverted.
        /// </summary>
        public static global::System.Windows.Rect ToRect(this DYMORect rect)
        {
            return new global::System.Windows.Rect(rect.X, rect.Y, rect.Size.Width, rect.Size.Height);
        }

        public static global::System.Windows.Point ToPoint(this DYMOPoint point)
        {
            return new global::System.Windows.Point(point.X, point.Y);
        }
    }

    /// <summary>
    /// Holds one piece of the human-readable barcode text together with where it goes and how large
    /// its box is, as produced by BarcodeEngine.GetBarcodeTextParts.
    /// </summary>
    public class BarcodeTextPart
    {
        #region ctor
        /// <param name="origin">point inside barcode rectangle (NOT TOTAL BARCODE RECT!)</param>
        public BarcodeTextPart(string text, DYMOPoint origin, DYMOSize size)
        {
            this.Text = text;
            this.Origin = origin;
            this.Size = size;
        }
        #endregion

        public string Text { get; set; }
        /// <summary>
        /// in scaled pixels, relative to barcode rectangle (NOT total label!)
        /// </summary>
        public DYMOPoint Origin { get; set; }
        /// <summary>
        /// in scaled pixels, based on default resolution
        /// </summary>
        public DYMOSize Size { get; set; }
    }

    [DYMOExport(typeof(IBarcodeEngine), false)]
    public class BarcodeEngine : IBarcodeEngine
    {
        public const int DEFAULT_BARCODE_RESOLUTION = 132; // 114dpi x 1.15 scale = 132

        private const string BARCODE_LIB_NAME = "libdymobarcode.dll";

        /// <summary>
        /// Loads the native barcode library once, before any native entry point below is first
        /// called through this class.
        /// </summary>
        static BarcodeEngine()
        {
            // static ctor gets run the first time this class is ref'ed
            FileLoader.LoadNativeLibrary(BARCODE_LIB_NAME);
        }

        #region native imports

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// Every native entry point receives the engine struct by reference, so the struct built by
        /// GetEngineFromBarcodeDrawingParameters must stay alive until FreeEngine runs after the
        /// call.
        /// </summary>
        [DllImport(BARCODE_LIB_NAME, EntryPoint = "barcodeEngine_ValidateBarcode", CallingConvention = CallingConvention.Cdecl)]
        private static extern TBarcodeError nativeCall_ValidateBarcode(ref TBarcodeEngine barcodeEngine);

        [DllImport(BARCODE_LIB_NAME, EntryPoint = "barcodeEngine_GetBarcodeSize", CallingConvention = CallingConvention.Cdecl)]
        private static extern TBESize nativeCall_GetBarcodeSize(ref TBarcodeEngine barcodeEngine);

        [DllImport(BARCODE_LIB_NAME, EntryPoint = "barcodeEngine_GetBarcodeSizeForLayout", CallingConvention = CallingConvention.Cdecl)]
        private static extern TBESize nativeCall_GetBarcodeSizeForLayout(ref TBarcodeEngine barcodeEngine, int layoutWidth, int layoutHeight);

        [DllImport(BARCODE_LIB_NAME, EntryPoint = "barcodeEngine_GetElemWidths", CallingConvention = CallingConvention.Cdecl)]
        private static extern TElemWidths nativeCall_GetElemWidths(ref TBarcodeEngine barcodeEngine);

        [DllImport(BARCODE_LIB_NAME, EntryPoint = "barcodeEngine_GenerateBarcode", CallingConvention = CallingConvention.Cdecl)]
        private static extern TBarcodeError nativeCall_GenerateBarcode(ref TBarcodeEngine barcodeEngine, TBEPoint origin);

        /// <summary>
        /// Returns a native string pointer owned by the library; GetHumanReadableText copies it and
        /// passes it back to nativeCall_FreeHumanReadableText.
        /// </summary>
        [DllImport(BARCODE_LIB_NAME, EntryPoint = "barcodeEngine_GetHumanReadibleText", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.SysInt)]
        private static extern IntPtr nativeCall_GetHumanReadableText([MarshalAs(UnmanagedType.Struct)] ref TBarcodeEngine barcodeEngine);

        [DllImport(BARCODE_LIB_NAME, EntryPoint = "barcodeEngine_FreeHumanReadibleText", CallingConvention = CallingConvention.Cdecl)]
        public static extern void nativeCall_FreeHumanReadableText(IntPtr humanString);

        /// <summary>
        /// Fills four ints with the x origin and width of the left and right human-text groups of a
        /// UPC/EAN code, relative to the barcode's own origin.
        /// </summary>
        [DllImport(BARCODE_LIB_NAME, EntryPoint = "barcodeEngine_GetUPCEANHumanTextMetric", CallingConvention = CallingConvention.Cdecl)]
        private static extern void nativeCall_GetUPCEANHumanTextMetric(ref TBarcodeEngine barcodeEngine, ref int leftPartOrigin, ref int leftPartWidth, ref int rightPartOrigin, ref int rightPartWidth);

        #endregion

        /// <summary>
        /// implemetation for class to return the desired default resolution the Barcode engine is working with.
        /// </summary>
        /// <returns>default resolution for barcodes</returns>
        public int GetDefaultResolution()
        {
            // Floors the DPI of a freshly built Resolution, so a DPI of 114.9 reports 114.
            return (int)System.Math.Floor(new Resolution().DPI);
        }

        public IResolution GetDeviceResolution(BarcodeDrawingParameters bdp)
        {
            // Resolution priority: the live drawing context wins, then the caller's hint, then a
            // new default Resolution, so measurements follow whatever device is actually drawing.
            if (bdp.DrawingContext != null)
            {
                return bdp.DrawingContext.Resolution;
            }

            if (bdp.ResolutionHint != null)
            {
                return bdp.ResolutionHint;
            }

            return new Resolution();
        }

        public string GetDefaultFontName()
        {
            return "Arial";
        }

        public bool CanDrawBarcode(BarcodeDrawingParameters bdp, DYMOSize labelObjectSizePixels)
        {
            // An invalid barcode never fits; validation runs first so the size helpers below are
            // only reached with data the native library accepts.
            if (this.ValidateBarcode(bdp) != BarcodeError.BE_SUCCESS)
                return false;

            if (bdp.TextPosition == EHRTPosition.eTextPosition_None)
                return this.CanDrawBarcodeWithoutText(bdp, labelObjectSizePixels);
            else
                return this.CanDrawBarcodeWithText(bdp, labelObjectSizePixels);
        }

        public float GetCheckDigitWidthPixels(BarcodeDrawingParameters bdp)
        {
            // Null or empty data has no digits to measure, so the outrigger width is zero.
            if (bdp.Data == null || bdp.Data.Length == 0)
                return 0f;

            string humanReadableText = this.GetHumanReadableText(bdp);
            if (humanReadableText == null)
                return 0f;

            // Only UPC-A, EAN-8 and EAN-13 print a digit outside the bars; every other type
            // reports zero width.
            switch (bdp.BarcodeType)
            {
                case EBarcodeType.eBarcodeType_UPCA:
                case EBarcodeType.eBarcodeType_EAN8:
                case EBarcodeType.eBarcodeType_EAN13:
                    var formattedText = new DYMOFormattedText(humanReadableText[0].ToString(), bdp.FontInfo, bdp.HorizontalAlignment, EVertAlignment.ALIGN_TOP);
                    formattedText.FitMode = ETextFitMode.None;
                    DYMOSize ds = formattedText.GetOptimalSize(new DYMOSize(float.MaxValue, float.MaxValue), false); // POINTS
                    return ResolutionHelper.ToPixelFromPoint(ds.Width, this.GetDeviceResolution(bdp));
            }

            return 0f;
        }


        private bool CanDrawBarcodeWithText(BarcodeDrawingParameters bdp, DYMOSize labelObjectSizePixels)
        {
            if (bdp.TextPosition == EHRTPosition.eTextPosition_None)
                throw new DYMOBarcodeEngineException("don't call this function if not displaying text!");

            DYMOSize barcodeSizePixels = this.GetBarcodeSizeInPixels(bdp);
            float checkDigitWidthPixels = this.GetCheckDigitWidthPixels(bdp);

            // EAN-13 and EAN-8 have a digit on both sides of the bars, so two digit widths are
            // reserved; UPC-A reserves one.
            if (bdp.BarcodeType == EBarcodeType.eBarcodeType_EAN13 || bdp.BarcodeType == EBarcodeType.eBarcodeType_EAN8)
                checkDigitWidthPixels *= 2;

            // total barcode width
            int barcodeTotalWidth = (int)Math.Round((barcodeSizePixels.Width + checkDigitWidthPixels));
            // Both sides are rounded to whole pixels before comparing; for example an EAN-13
            // barcode of 200.4 px plus 2 * 10.3 px rounds to 221, which fits a 221.4 px object.
            int barcodeTotalHeight = (int)Math.Round(barcodeSizePixels.Height);

            bool widthOK = barcodeTotalWidth <= (int)Math.Round(labelObjectSizePixels.Width);
            bool heightOK = barcodeTotalHeight <= (int)Math.Round(labelObjectSizePixels.Height);

            bool result = (widthOK && heightOK);

            return result;
        }

        private bool CanDrawBarcodeWithoutText(BarcodeDrawingParameters bdp, DYMOSize labelObjectSizePixels)
        {
            if (bdp.TextPosition != EHRTPosition.eTextPosition_None)
                throw new DYMOBarcodeEngineException("don't call this function if displaying text!");

            DYMOSize barcodeSizePixels = this.GetBarcodeSizeInPixels(bdp);

            // Rounding to two decimals and then casting truncates, so 150.7 px becomes 150 while
            // 150.996 px rounds to 151.00 and becomes 151; the label side keeps its two decimals.
            int barcodeWidth = (int)Math.Round(barcodeSizePixels.Width, 2);
            int barcodeHeight = (int)Math.Round(barcodeSizePixels.Height, 2);

            bool widthOK = barcodeWidth <= Math.Round(labelObjectSizePixels.Width, 2);
            bool heightOK = barcodeHeight <= Math.Round(labelObjectSizePixels.Height, 2);

            bool result = (widthOK && heightOK);

            return result;
        }

        /// <summary>
        /// the drawn barcode is such that the rectangle passed in does NOT inlcude any text (except UPC/EAN outrigger text)
        /// caller MUST use it correctly: 
        ///     this call assumes the barcode rectangle passed in has already taken text into account!
        /// </summary>
        public void DrawBarcode(BarcodeDrawingParameters bdp, DYMOSize labelObjectSizePixels, HandleRef _drawBarRef, HandleRef _drawSpaceRef)
        {
            DYMOPoint origin = null;
            // UPC/EAN types take the check-digit origin, whose vertical offset is always zero;
            // other types may be centred vertically.
            switch (bdp.BarcodeType)
            {
                case EBarcodeType.eBarcodeType_UPCA:
                case EBarcodeType.eBarcodeType_EAN8:
                case EBarcodeType.eBarcodeType_EAN13:
                    origin = this.GetBarcodeOriginWithCheckDigits(bdp, labelObjectSizePixels);
                    break;
                default:
                    //left - top corner // owner rect (no text)
                    origin = this.GetBarcodeOriginWithoutCheckDigits(bdp, labelObjectSizePixels);
                    break;
            }

            // Only the native error code is checked; any result other than BE_SUCCESS turns into
            // an exception, so callers do not see partial draws.
            if (this.GenerateBarcode(bdp, origin, _drawBarRef, _drawSpaceRef) != BarcodeError.BE_SUCCESS)
                throw new DYMOBarcodeEngineException("cannot draw barcode!");
        }

        /// <summary>
        /// Turns the free horizontal space in the object into a left offset for the bars according
        /// to the alignment, keeping room for the leading outrigger digit.
        /// </summary>
        private int GetHorizontalAlignmentOffsetPixels(BarcodeDrawingParameters bdp, float gapPixels)
        {
            float offsetPixels = 0;
            float checkDigitWidthPixels = this.GetCheckDigitWidthPixels(bdp);

            switch (bdp.HorizontalAlignment)
            {
                case EHorizAlignment.ALIGN_CENTER:
                    // Example with a 40 px gap and an 8 px digit: centre gives 20, left gives 0,
                    // right gives 40, or 32 for EAN-13/EAN-8 so their trailing digit still fits.
                    offsetPixels = (gapPixels / 2);
                    break;
                case EHorizAlignment.ALIGN_LEFT:
                    offsetPixels = 0;
                    break;
                case EHorizAlignment.ALIGN_RIGHT:
                    offsetPixels = gapPixels;

                    if (bdp.BarcodeType == EBarcodeType.eBarcodeType_EAN13 || bdp.BarcodeType == EBarcodeType.eBarcodeType_EAN8)
                        offsetPixels -= checkDigitWidthPixels;

                    break;
            }

            // The offset never drops below one digit width, so left alignment with an 8 px digit
            // yields 8 rather than 0; for types with no outrigger digit the floor is 0, and a
            // negative gap from an oversized barcode is clamped to it.
            offsetPixels = Math.Max(checkDigitWidthPixels, offsetPixels);
            return (int)Math.Round(offsetPixels);
        }

        /// <summary>
        /// Returns the y of the text row inside the barcode box: bottom row for text below, top for
        /// text above, and 0 for any other position.
        /// </summary>
        private float GetVerticalAlignmentOffsetPixels(BarcodeDrawingParameters bdp, DYMOSize barcodeSizePixels, float fontHeightPixels)
        {
            float offsetPixels = 0;
            switch (bdp.TextPosition)
            {
                case EHRTPosition.eTextPosition_Below:
                    // Example: a 100 px tall box with a 20 px font puts text below at y = 80.
                    offsetPixels = barcodeSizePixels.Height - fontHeightPixels;
                    break;
                case EHRTPosition.eTextPosition_Above:
                    offsetPixels = 0;
                    break;
            }

            return offsetPixels;
        }

        private DYMOPoint GetBarcodeOriginWithoutCheckDigits(BarcodeDrawingParameters bdp, DYMOSize labelObjectSizePixels)
        {
            DYMOSize barcodeSizePixels = this.GetBarcodeSizeInPixels(bdp);
            float gapPixels = labelObjectSizePixels.Width - barcodeSizePixels.Width;

            float offsetPixelsX = this.GetHorizontalAlignmentOffsetPixels(bdp, gapPixels);
            float offsetPixelsY = 0;

            // EAN128DM and HIBCQRCode are centred vertically; a 60 px code in a 100 px object
            // starts at y = 20, and other types start at the top.
            if ((bdp.BarcodeType == EBarcodeType.eBarcodeType_EAN128DM) || (bdp.BarcodeType == EBarcodeType.eBarcodeType_HIBCQRCode))
                offsetPixelsY = (labelObjectSizePixels.Height - barcodeSizePixels.Height) / 2;

            DYMOPoint topLeftPrinterPixels = new DYMOPoint(offsetPixelsX, offsetPixelsY);
            return topLeftPrinterPixels;
        }

        /// <summary>
        /// Same horizontal placement as the other origin helper, with y fixed at 0; the outrigger
        /// room comes from GetHorizontalAlignmentOffsetPixels.
        /// </summary>
        private DYMOPoint GetBarcodeOriginWithCheckDigits(BarcodeDrawingParameters bdp, DYMOSize labelObjectSizePixels)
        {
            // gap
            float gapPixels = labelObjectSizePixels.Width - this.GetBarcodeSizeInPixels(bdp).Width;
            float offsetPixelsX = this.GetHorizontalAlignmentOffsetPixels(bdp, gapPixels);
            float offsetPixelsY = 0;

            DYMOPoint bottomRightPixels = new DYMOPoint(offsetPixelsX, offsetPixelsY);
            return bottomRightPixels;
        }

        public float GetDefaultFontSize()
        {
            return 12f;
        }

        /// <summary>
        /// Splits the human-readable string into the groups printed under UPC/EAN bars; the indexes
        /// need at least 13 characters for UPC-A, 12 for EAN-13 and 8 for UPC-E and EAN-8,
        /// otherwise Substring or the indexer throws.
        /// </summary>
        public string[] GetTextParts(BarcodeDrawingParameters bdp)
        {
            string[] parts;
            string humanReadableText = this.GetHumanReadableText(bdp);

            switch (bdp.BarcodeType)
            {
                // UPC-A: leading digit, then two six-character groups taken from indexes 1 to 6
                // and 7 to 12.
                case EBarcodeType.eBarcodeType_UPCA:
                    parts = new string[3];
                    parts[0] = humanReadableText[0].ToString();
                    parts[1] = humanReadableText.Substring(1, 6);
                    parts[2] = humanReadableText.Substring(7, 6);
                    break;
                case EBarcodeType.eBarcodeType_UPCE:
                    parts = new string[2];
                    parts[0] = humanReadableText.Substring(0, 4);
                    parts[1] = humanReadableText.Substring(4, 4);
                    break;
                // EAN-13: leading digit, two five-character groups from indexes 1 to 5 and 6 to
                // 10, and the character at index 11 as the trailing digit.
                case EBarcodeType.eBarcodeType_EAN13:
                    parts = new string[4];
                    parts[0] = humanReadableText[0].ToString();
                    parts[1] = humanReadableText.Substring(1, 5);
                    parts[2] = humanReadableText.Substring(6, 5);
                    parts[3] = humanReadableText[11].ToString();
                    break;
                case EBarcodeType.eBarcodeType_EAN8:
                    parts = new string[3];
                    parts[0] = humanReadableText[0].ToString();
                    parts[1] = humanReadableText.Substring(1, 6);
                    parts[2] = humanReadableText[7].ToString();
                    break;
                // These types print no human text, so they return null rather than an array.
                case EBarcodeType.eBarcodeType_HIBCQRCode:
                case EBarcodeType.eBarcodeType_EAN128DM:
                    parts = null;
                    break;
                // All other types print the whole string as one part.
                default:
                    parts = new string[1];
                    parts[0] = humanReadableText;
                    break;
            }
            return parts;
        }

        public bool BarcodeTypeUsesHRText(EBarcodeType barcodeType)
        {
            // Only the two types checked here lack human-readable text; every other type is
            // treated as having it.
            return (barcodeType != EBarcodeType.eBarcodeType_EAN128DM && barcodeType != EBarcodeType.eBarcodeType_HIBCQRCode);
        }

        /// <summary>
        /// Builds positioned text boxes for the human-readable parts, using the same horizontal
        /// offset as the bar origin so the text lines up with the drawn bars.
        /// </summary>
        public BarcodeTextPart[] GetBarcodeTextParts(BarcodeDrawingParameters bdp, DYMOSize labelObjectSizePixels)
        {
            BarcodeTextPart[] bcTextParts = null;

            // Types without text, or no text position, yield an empty array rather than null.
            if (!this.BarcodeTypeUsesHRText(bdp.BarcodeType) || bdp.TextPosition == EHRTPosition.eTextPosition_None)
            {
                bcTextParts = new BarcodeTextPart[0];
                return bcTextParts;
            }

            int upcLeft_X = 0;
            int upcLeft_W = 0;
            int upcRight_X = 0;
            int upcRight_W = 0;
            float xposPixels = 0;
            float fontHeightPixels = ResolutionHelper.ToPixelFromPoint(bdp.FontInfo.FontSize, this.GetDeviceResolution(bdp));
            // Uses the native barcode width but the full object height, so the vertical offset
            // places text at the object's top or bottom edge.
            DYMOSize barcodeSizePixels = new DYMOSize(this.GetBarcodeSizeInPixels(bdp).Width, labelObjectSizePixels.Height);

            // vertical is easy to calculate : we know text is above or below!
            // can use gap just like with horiz align
            float xGap = labelObjectSizePixels.Width - barcodeSizePixels.Width;
            float offsetPixelsX = this.GetHorizontalAlignmentOffsetPixels(bdp, xGap);
            float offsetPixelsY = this.GetVerticalAlignmentOffsetPixels(bdp, barcodeSizePixels, fontHeightPixels);
            DYMOPoint textRectTopLeftPixels = new DYMOPoint(offsetPixelsX, offsetPixelsY);

            float checkDigChrWidthPixels = this.GetCheckDigitWidthPixels(bdp);
            string humanReadableText = this.GetHumanReadableText(bdp);

            string[] textParts = new string[0];
            try
            {
                // A null from GetTextParts throws when Length is read; the exception is logged and
                // textParts stays empty, which ends in the final invalid-size exception.
                textParts = this.GetTextParts(bdp); // could return null!
                bcTextParts = new BarcodeTextPart[textParts.Length];
            }
            catch (NullReferenceException e)
            {
                DYMOLog.Error(e);
            }

            // The part count identifies the layout: 1 for plain types, 2 for UPC-E, 3 for UPC-A or
            // EAN-8, 4 for EAN-13.
            if (textParts.Length == 1)
            {
                // The single text box is as wide as the barcode, capped at the requested width.
                bcTextParts[0] = new BarcodeTextPart(textParts[0], textRectTopLeftPixels, new DYMOSize(Math.Min(barcodeSizePixels.Width, bdp.Size.Width), fontHeightPixels));
            }
            else if (textParts.Length == 2)
            {
                // two parts: UPCE
                this.GetUPCEANHumanTextMetric(bdp, ref upcLeft_X, ref upcLeft_W, ref upcRight_X, ref upcRight_W);

                // Native metrics are relative to the barcode origin, so the alignment offset is
                // added to place each group in object coordinates.
                xposPixels = offsetPixelsX + upcLeft_X;
                bcTextParts[0] =
                    new BarcodeTextPart(textParts[0], new DYMOPoint(xposPixels, textRectTopLeftPixels.Y), new DYMOSize(upcLeft_W, fontHeightPixels));

                xposPixels = offsetPixelsX + upcRight_X;
                bcTextParts[1] =
                    new BarcodeTextPart(textParts[1], new DYMOPoint(xposPixels, textRectTopLeftPixels.Y), new DYMOSize(upcRight_W, fontHeightPixels));
            }
            else if (textParts.Length == 3)
            {
                // The leading digit sits one digit width left of the bars; with an offset of 20
                // and an 8 px digit it starts at x = 12.
                xposPixels = textRectTopLeftPixels.X - checkDigChrWidthPixels;
                bcTextParts[0] =
                    new BarcodeTextPart(textParts[0], new DYMOPoint(xposPixels, textRectTopLeftPixels.Y), new DYMOSize(checkDigChrWidthPixels, fontHeightPixels));
                this.GetUPCEANHumanTextMetric(bdp, ref upcLeft_X, ref upcLeft_W, ref upcRight_X, ref upcRight_W);
                xposPixels = offsetPixelsX + upcLeft_X;
                bcTextParts[1] =
                    new BarcodeTextPart(textParts[1], new DYMOPoint(xposPixels, textRectTopLeftPixels.Y), new DYMOSize(upcLeft_W, fontHeightPixels));

                // UPC-A's third part is a six-digit group placed by the native right-part metric.
                if (bdp.BarcodeType == EBarcodeType.eBarcodeType_UPCA)
                {
                    xposPixels = offsetPixelsX + upcRight_X;
                    bcTextParts[2] =
                        new BarcodeTextPart(textParts[2], new DYMOPoint(xposPixels, textRectTopLeftPixels.Y), new DYMOSize(upcRight_W, fontHeightPixels));
                }
                else // EAN8
                {
                    // EAN-8's third part is the trailing digit, placed just past the bars' right
                    // edge; with x = 20 and 180 px bars it starts at 200.
                    DYMOSize barcodeSizePixels2 = this.GetBarcodeSizeInPixels(bdp);
                    xposPixels = textRectTopLeftPixels.X + barcodeSizePixels2.Width;

                    bcTextParts[2] =
                        new BarcodeTextPart(textParts[2], new DYMOPoint(xposPixels, textRectTopLeftPixels.Y), new DYMOSize(checkDigChrWidthPixels, fontHeightPixels));
                }
            }
            else if (textParts.Length == 4)
            {
                // EAN13
                xposPixels = textRectTopLeftPixels.X - checkDigChrWidthPixels;
                bcTextParts[0] =
                    new BarcodeTextPart(textParts[0], new DYMOPoint(xposPixels, textRectTopLeftPixels.Y), new DYMOSize(checkDigChrWidthPixels, fontHeightPixels));
                this.GetUPCEANHumanTextMetric(bdp, ref upcLeft_X, ref upcLeft_W, ref upcRight_X, ref upcRight_W);
                xposPixels = offsetPixelsX + upcLeft_X;
                bcTextParts[1] =
                    new BarcodeTextPart(textParts[1], new DYMOPoint(xposPixels, textRectTopLeftPixels.Y), new DYMOSize(upcLeft_W, fontHeightPixels));
                xposPixels = offsetPixelsX + upcRight_X;
                bcTextParts[2] =
                    new BarcodeTextPart(textParts[2], new DYMOPoint(xposPixels, textRectTopLeftPixels.Y), new DYMOSize(upcRight_W, fontHeightPixels));

                // Same trailing-digit placement as EAN-8, using the native width rather than the
                // label-height size built above.
                DYMOSize barcodeSizePixels2 = this.GetBarcodeSizeInPixels(bdp);
                xposPixels = textRectTopLeftPixels.X + barcodeSizePixels2.Width;
                bcTextParts[3] =
                    new BarcodeTextPart(textParts[3], new DYMOPoint(xposPixels, textRectTopLeftPixels.Y), new DYMOSize(checkDigChrWidthPixels, fontHeightPixels));
            }
            else
            {
                // Any other part count, including the empty array left after a null from
                // GetTextParts, is rejected.
                throw new DYMOBarcodeEngineException("invalid barcode part size!");
            }

            return bcTextParts;
        }

        public BarcodeError ValidateBarcode(BarcodeDrawingParameters bdParams)
        {
            // The engine is built and freed around a single native call; the same pattern repeats
            // in every native wrapper below.
            TBarcodeEngine engine = this.GetEngineFromBarcodeDrawingParameters(bdParams);
            BarcodeError error = nativeCall_ValidateBarcode(ref engine);
            FreeEngine(engine);
            return error;
        }

        public DYMOSize GetBarcodeSizeInPixels(BarcodeDrawingParameters bdp)
        {
            // Floors the device DPI and uses it for both axes, matching the flooring in
            // GenerateBarcode so measured and drawn sizes use the same resolution.
            int floor = (int)System.Math.Floor(this.GetDeviceResolution(bdp).DPI);
            return this.GetBarcodeSizeInPixels(bdp, floor, floor);
        }

        /// <summary>
        /// measure barHeight and barWidth in pixels
        /// </summary>
        public DYMOSize GetBarcodeSizeInPixels(BarcodeDrawingParameters bdParams, int deviceResolutionX, int deviceResolutionY)
        {
            TBarcodeEngine engine = this.GetEngineFromBarcodeDrawingParameters(bdParams);

            //out
            DYMOSize result = null;

            // Overrides the resolution set while building the engine, so the caller's X and Y
            // values are what the native sizing sees.
            engine.deviceRes.resX = deviceResolutionX;
            engine.deviceRes.resY = deviceResolutionY;

            // Decodes the UTF-8 data buffer that was just marshalled; null data became an empty
            // string there, so missing data returns 0 x 0 without calling native code.
            string humanString = (string)Utf8StringCodec.GetInstance(string.Empty).MarshalNativeToManaged(engine.barcodeText);
            if (string.IsNullOrEmpty(humanString))
            {
                result = new DYMOSize(0, 0);
            }
            else
            {
                TBESize barcodeSize;
                // EAN128DM at the Dymo size is measured against the requested layout; an infinite
                // width or height is passed as -1 and finite values are truncated, so 120.9
                // becomes 120.
                if (bdParams.BarcodeType == EBarcodeType.eBarcodeType_EAN128DM &&
                    bdParams.BarcodeSize == EBarcodeSize.eBarcodeSize_Dymo)
                {
                    int barcodeWidth = Single.IsInfinity(bdParams.Size.Width) ? -1 : (int)bdParams.Size.Width;
                    int barcodeHeight = Single.IsInfinity(bdParams.Size.Height) ? -1 : (int)bdParams.Size.Height;

                    barcodeSize = nativeCall_GetBarcodeSizeForLayout(ref engine, barcodeWidth, barcodeHeight);
                }
                else
                {
                    barcodeSize = nativeCall_GetBarcodeSize(ref engine);
                }

                result = new DYMOSize(barcodeSize.width, barcodeSize.height);
            }

            // Freed after the result is built, on both the empty and the measured path, so every
            // engine built here is released exactly once.
            FreeEngine(engine);
            return result;
        }

        /// <summary>
        /// Releases what GetEngineFromBarcodeDrawingParameters allocated: the co-task text buffer
        /// and the GC handle for the drawing context; each engine must reach here exactly once, as
        /// a second call would free the same memory and handle again.
        /// </summary>
        private static void FreeEngine(TBarcodeEngine engine)
        {
            Utf8StringCodec.GetInstance(string.Empty).CleanUpNativeData(engine.barcodeText);
            if (engine.privateContext != IntPtr.Zero)
                GCHandle.FromIntPtr(engine.privateContext).Free();
        }

        /// <summary>
        /// Copies drawing parameters into a fresh native engine struct; the struct owns unmanaged
        /// memory, so every caller must pass it to FreeEngine.
        /// </summary>
        private TBarcodeEngine GetEngineFromBarcodeDrawingParameters(BarcodeDrawingParameters bdp)
        {
            TBarcodeEngine barcodeEngine = new TBarcodeEngine();

            barcodeEngine.barcodeType = bdp.BarcodeType;

            // The barcode data becomes a null-terminated UTF-8 buffer allocated with
            // AllocCoTaskMem, which FreeEngine later releases.
            barcodeEngine.barcodeText = (Utf8StringCodec.GetInstance(string.Empty)).MarshalManagedToNative(bdp.Data);

            barcodeEngine.barcodeECLevel = 1;

            barcodeEngine.hrPosition = bdp.TextPosition;
            barcodeEngine.barcodeSize = bdp.BarcodeSize;

            TResolution deviceResolution = new TResolution();

            IResolution resolutionToUse = this.GetDeviceResolution(bdp);

            // Convert.ToInt32 rounds to the nearest integer with ties to even, so 114.5 gives 114
            // and 132.6 gives 133; GenerateBarcode and the sizing overload overwrite these values
            // with floored ones.
            deviceResolution.resX = Convert.ToInt32(resolutionToUse.DPI);
            deviceResolution.resY = Convert.ToInt32(resolutionToUse.DPI);

            // No font info means a font height of zero for the native side; otherwise the font
            // size is converted from points to device pixels.
            if (bdp.FontInfo == null)
                barcodeEngine.humanTextFontHeight = 0;
            else
                barcodeEngine.humanTextFontHeight = ResolutionHelper.ToPixelFromPoint(bdp.FontInfo.FontSize, resolutionToUse);

            barcodeEngine.deviceRes = deviceResolution;

            // Resolutions from 300 DPI upward set the native high-resolution flag.
            if (resolutionToUse.DPI >= (float)300.0)
                barcodeEngine.highRes = 1; // TRUE
            else
                barcodeEngine.highRes = 0;

            barcodeEngine.elemWidthScale = 1.0;

            // A normal GCHandle keeps the drawing context reachable while native code holds the
            // pointer; FreeEngine releases it through GCHandle.FromIntPtr.
            barcodeEngine.privateContext = GCHandle.ToIntPtr(GCHandle.Alloc(bdp.DrawingContext));
            barcodeEngine.barcodeContext = IntPtr.Zero;

            barcodeEngine.renderFlags = 0;

            // Flags are combined with OR, so a screen DC drawing EAN128DM ends with 3 | 2 = 3.
            if (bdp.IsScreenDC)
                barcodeEngine.renderFlags |= 3; // screen DC render flags

            // A hint is passed only for screen drawing and only when present; otherwise -1 is
            // sent.
            barcodeEngine.resolutionHint = (bdp.IsScreenDC && bdp.ResolutionHint != null) ? (int)bdp.ResolutionHint.DPI : -1;

            if (bdp.BarcodeType == EBarcodeType.eBarcodeType_EAN128DM)
            {
                barcodeEngine.renderFlags |= 2;
            }

            return barcodeEngine;
        }

        /// <summary>
        /// Asks the native library for the element widths of the encoded barcode at the parameters'
        /// resolution.
        /// </summary>
        public TElemWidths GetElemWidths(BarcodeDrawingParameters bdParams)
        {
            TBarcodeEngine engine = this.GetEngineFromBarcodeDrawingParameters(bdParams);
            TElemWidths widths = nativeCall_GetElemWidths(ref engine);
            FreeEngine(engine);
            return widths;
        }

        public BarcodeError GenerateBarcode(BarcodeDrawingParameters bdp, DYMOPoint origin, HandleRef drawBar, HandleRef drawSpace)
        {
            TBarcodeEngine barcodeEngine = this.GetEngineFromBarcodeDrawingParameters(bdp);

            // update resolution to actual resolution
            var resolution = this.GetDeviceResolution(bdp);
            // Floors the DPI so drawing uses the same resolution as GetBarcodeSizeInPixels rather
            // than the rounded value set while building the engine.
            barcodeEngine.deviceRes.resX = (int)System.Math.Floor(resolution.DPI);
            barcodeEngine.deviceRes.resY = (int)System.Math.Floor(resolution.DPI);

            // The two handles are passed to native code as raw pointers for drawing bars and
            // spaces; the HandleRef targets must stay alive for the duration of the native call.
            barcodeEngine.drawBar = barcodeEngine.drawBar = HandleRef.ToIntPtr(drawBar);
            barcodeEngine.drawSpace = barcodeEngine.drawSpace = HandleRef.ToIntPtr(drawSpace);

            // pixels
            float offset = 0;
            TBEPoint nativeOrigin = new TBEPoint();
            // The origin is floored to whole pixels, so 12.9 becomes 12.
            nativeOrigin.x = (int)System.Math.Floor(origin.X);
            nativeOrigin.y = (int)System.Math.Floor(origin.Y);

            // For EAN-128 CC, room for the text line is taken out of the bar height; text above
            // also pushes the bars down by the font height.
            if (bdp.BarcodeType == EBarcodeType.eBarcodeType_EAN128CC)
            {
                switch (bdp.TextPosition)
                {
                    case EHRTPosition.eTextPosition_Above:
                        offset = ResolutionHelper.ToPixelFromPoint(bdp.FontInfo.FontSize, resolution);
                        nativeOrigin.y += (int)System.Math.Floor(offset); // EAN128-CC only
                        break;

                    case EHRTPosition.eTextPosition_Below:
                        offset = ResolutionHelper.ToPixelFromPoint(bdp.FontInfo.FontSize, resolution);
                        break;
                }
            }

            // An infinite width or height is passed as -1.0 for the native side.
            barcodeEngine.barcodeWidth = (System.Single.IsInfinity(bdp.Size.Width) ? -1.0f : bdp.Size.Width);
            barcodeEngine.barcodeHeight = (System.Single.IsInfinity(bdp.Size.Height) ? -1.0f : bdp.Size.Height);

            // Only a non-negative height is reduced, and never below zero: a height of 100 with a
            // 20 px offset becomes 80, and a height of 10 becomes 0.
            if (barcodeEngine.barcodeHeight >= 0.0f)
                barcodeEngine.barcodeHeight = System.Math.Max(barcodeEngine.barcodeHeight - offset, 0.0f);

            BarcodeError error = nativeCall_GenerateBarcode(ref barcodeEngine, nativeOrigin);
            FreeEngine(barcodeEngine);
            return error;
        }

        public string GetHumanReadableText(BarcodeDrawingParameters bdParams)
        {
            TBarcodeEngine engine = this.GetEngineFromBarcodeDrawingParameters(bdParams);
            // The native pointer is read after the engine is freed; it is copied as an ANSI
            // string, then handed back to the library's free function.
            IntPtr p = nativeCall_GetHumanReadableText(ref engine);
            FreeEngine(engine);

            // A zero pointer makes PtrToStringAnsi return null, which callers such as
            // GetCheckDigitWidthPixels check for.
            string humanString = Marshal.PtrToStringAnsi(p);
            nativeCall_FreeHumanReadableText(p);

            return humanString;
        }

        /// <summary>
        /// Overload chosen whenever a managed string is passed; the IntPtr extern above is the one
        /// that releases native memory.
        /// </summary>
        public void nativeCall_FreeHumanReadableText(string humanString)
        {
            // a managed string holds no native memory, so nothing is released here
        }

        /// <summary>
        /// Values passed in are overwritten by the native call; the four ints are x offsets and
        /// widths relative to the barcode origin.
        /// </summary>
        public void GetUPCEANHumanTextMetric(BarcodeDrawingParameters bdParams, ref int leftPartOrigin, ref int leftPartWidth, ref int rightPartOrigin, ref int rightPartWidth)
        {
            TBarcodeEngine engine = this.GetEngineFromBarcodeDrawingParameters(bdParams);
            nativeCall_GetUPCEANHumanTextMetric(ref engine, ref leftPartOrigin, ref leftPartWidth, ref rightPartOrigin, ref rightPartWidth);
            FreeEngine(engine);
        }
    }

    /// <summary>
    /// Convert C# Unicode string into UTF-8 c++ compatible char array
    /// </summary>
    class Utf8StringCodec : ICustomMarshaler
    {
        /// <summary>
        /// The cookie is ignored and a new codec is returned on every call.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return new Utf8StringCodec();
        }

        public void CleanUpManagedData(object managedObj)
        {
            //no op  
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            // Pairs with AllocCoTaskMem in MarshalManagedToNative; passing a zero pointer is
            // allowed by FreeCoTaskMem.
            Marshal.FreeCoTaskMem(pNativeData);
        }

        public int GetNativeDataSize()
        {
            // -1 marks the native data as having no fixed size, as the ICustomMarshaler contract
            // expects for reference types.
            return -1;
        }

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            // Formatting turns null into an empty string, so null data becomes a buffer holding
            // only the terminator byte.
            string inputString = String.Format("{0}", managedObj);
            byte[] strbuf = Encoding.UTF8.GetBytes(inputString);

            // One extra byte for the terminator: "Ab" needs 3 bytes and "é" needs 3, since it is 2
            // bytes in UTF-8.
            IntPtr buffer = Marshal.AllocCoTaskMem(strbuf.Length + 1);
            Marshal.Copy(strbuf, 0, buffer, strbuf.Length);

            // null terminator
            Marshal.WriteByte(buffer, strbuf.Length, 0);

            return buffer;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // A zero pointer gives null rather than an empty string.
            if (pNativeData == IntPtr.Zero)
                return null;

            // Reads bytes until the first zero byte and decodes them as UTF-8, so the buffer must
            // be null-terminated or the read runs past its end.
            MemoryStream m = new MemoryStream();
            int length = 0;
            while (true)
            {
                byte c = Marshal.ReadByte(pNativeData, length);
                if (c == 0)
                    break;
                m.WriteByte(c);
                length++;
            }
            return Encoding.UTF8.GetString(m.ToArray());
        }
    }
}
