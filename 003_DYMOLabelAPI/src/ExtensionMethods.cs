using SkiaSharp;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Linq;
using System.Reflection;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Extension helpers that turn label-model values (colours, points, rectangles, dash patterns,
    /// fonts) into SkiaSharp types.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Loaded from the embedded font on first use and then shared by every paint. The check is
        /// not locked, so concurrent first calls may each load it.
        /// </summary>
        private static SKTypeface _uspsTypeface = null;
        /// <summary>
        /// Returns the dash on/off lengths scaled by seed. For example, LongDashes with seed 2
        /// gives {10, 4}. Unknown patterns fall back to the solid {1, 0}.
        /// </summary>
        public static float[] GetDashPatternArray(this EDashPattern pattern, float seed)
        {
            float[] intervals;
            switch (pattern)
            {
                case EDashPattern.DottedLine:
                    intervals = new float[] { 1, 1 };
                    break;
                case EDashPattern.FlatDottedLine:
                    intervals = new float[] { 2, 1 };
                    break;
                case EDashPattern.LongDashes:
                    intervals = new float[] { 5, 2 };
                    break;
                case EDashPattern.LongIrregularDashes:
                    intervals = new float[] { 2, 1, 10, 1 };
                    break;
                case EDashPattern.LongIrregularDashes1:
                    intervals = new float[] { 10, 1, 2, 1, 2, 1 };
                    break;
                case EDashPattern.ShortDashes:
                    intervals = new float[] { 3, 2 };
                    break;
                case EDashPattern.ShortIrregularDashes:
                    intervals = new float[] { 2, 1, 5, 1 };
                    break;

                default:
                case EDashPattern.SolidLine:
                    // A zero-length gap makes the dash continuous. This is also the result for any
                    // value not listed above.
                    intervals = new float[] { 1, 0 };
                    break;
            }

            return intervals.Select(p => p * seed).ToArray<float>();
        }

        /// <summary>
        /// Support for portrait-portrait and landscape-landscape
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        public static ELabelOrientation RollOrientation(this ILabel<ILayoutManager> label)
        {
            // Roll orientation is Portrait whenever the label is turned away from the paper's
            // default orientation, and Landscape when it matches.
            if (label.Orientation != label.PaperInfo.DefaultOrientation)
            {
                return ELabelOrientation.Portrait;
            }

            return ELabelOrientation.Landscape;
        }

        /// <summary>
        /// Converts a IDYMOBrush object to a SKColor type
        /// </summary>
        /// <param name="brush">Color to convert</param>
        /// <returns>SKColor</returns>
        public static SKColor ToSKColor(this IDYMOBrush brush)
        {

            // Only solid-colour brushes are supported. Any other brush type makes the cast yield
            // null and the Color access throw.
            return (brush as DYMOSolidColorBrush).Color.ToSKColor();
        }

        /// <summary>
        /// Converts a DYMOColor object to a SKColor type
        /// </summary>
        /// <param name="color">Color to convert</param>
        /// <returns>SKColor</returns>
        public static SKColor ToSKColor(this DYMOColor color)
        {
            // Channels are fractions in the range 0..1 scaled to bytes and truncated, so 0.5
            // becomes 127. Values outside that range wrap when cast.
            var colorA = (byte)(color.A * 255);
            var colorR = (byte)(color.R * 255);
            var colorG = (byte)(color.G * 255);
            var colorB = (byte)(color.B * 255);

            return new SKColor(colorR, colorG, colorB, colorA);
        }

        /// <summary>
        /// Converts a DYMOPoint object to a SKPoint type
        /// </summary>
        /// <param name="point">Point to convert</param>
        /// <returns>SKPoint</returns>
        public static SKPoint ToSKPoint(this DYMOPoint point)
        {
            return new SKPoint(point.X, point.Y);
        }

        /// <summary>
        /// Converts a DYMORect object to a SKRect type
        /// </summary>
        /// <param name="rect">Rectangle to convert</param>
        /// <returns>SKRect</returns>
        public static SKRect ToSKRect(this DYMORect rect)
        {
            return new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        /// <summary>
        /// Converts a SKRect object to a DYMORect type
        /// </summary>
        /// <param name="rect">Rectangle to convert</param>
        /// <returns>DYMORect</returns>
        public static DYMORect ToDYMORect(this SKRect rect)
        {
            // DYMORect is built from an origin plus a size, whereas SKRect uses right and bottom
            // edges.
            return new DYMORect(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// Get the path effect for dashing a skpath object
        /// </summary>
        public static SKPathEffect ToSKPathEffect(this EDashPattern pattern, float thickness)
        {
            float[] intervals;
            switch (pattern)
            {
                case EDashPattern.DottedLine:
                    intervals = new float[] { 1, 1 };
                    break;
                case EDashPattern.FlatDottedLine:
                    intervals = new float[] { 2, 1 };
                    break;
                case EDashPattern.LongDashes:
                    intervals = new float[] { 5, 2 };
                    break;
                case EDashPattern.LongIrregularDashes:
                    intervals = new float[] { 2, 1, 10, 1 };
                    break;
                case EDashPattern.LongIrregularDashes1:
                    intervals = new float[] { 10, 1, 2, 1, 2, 1 };
                    break;
                case EDashPattern.ShortDashes:
                    intervals = new float[] { 3, 2 };
                    break;
                case EDashPattern.ShortIrregularDashes:
                    intervals = new float[] { 2, 1, 5, 1 };
                    break;

                default:
                case EDashPattern.SolidLine:
                    intervals = new float[] { 1, 0 };
                    break;
            }

            // Intervals scale with the stroke thickness, so the dash proportions stay the same at
            // any line width. For example, ShortDashes at 1.5 gives {4.5, 3}.
            intervals = intervals.Select(p => p * thickness).ToArray<float>();

            // Phase 0 means every path starts at the beginning of its first dash.
            return SKPathEffect.CreateDash(intervals, 0);
        }

        /// <summary>
        /// Get all the required parameters necessary to set up an SKPaint object
        /// </summary>
        /// <returns></returns>
        public static SKPaint GetFontPaint(this TextSpan span, IResolution resolution, bool antiAlias = true)
        {
            // The font size is converted from points to device pixels for the given resolution
            // before the paint is built.
            return span.GetFontPaint(ResolutionHelper.ToPixelFromPoint(span.FontInformation.FontSize, resolution), antiAlias);
        }

        public static SKPaint GetFontPaint(this TextSpan span, float fontSize, bool antiAlias = true)
        {
            SKTypeface typeface;

            // This barcode font is taken from the assembly resources rather than the system,
            // because it is matched by this exact family name.
            if (span.FontInformation.FontName == "USPSIMBStandard")
            {
                if (_uspsTypeface == null)
                {
                    _uspsTypeface = SKTypeface.FromStream(typeof(ExtensionMethods).GetTypeInfo().Assembly.GetManifestResourceStream("DYMO.LabelAPI.Resources.USPSIMBStandard.ttf"));
                }

                typeface = _uspsTypeface;
            }
            else
            {
                var isBold = span.FontInformation.IsBold;
                var isItalic = span.FontInformation.IsItalic;
                var style = SKFontStyle.Normal;
                if (span.FontInformation.IsBold)
                {
                    if (span.FontInformation.IsItalic)
                    {
                        style = SKFontStyle.BoldItalic;
                    }
                    else
                    {
                        style = SKFontStyle.Bold;
                    }
                }
                else if (span.FontInformation.IsItalic)
                {
                    style = SKFontStyle.Italic;
                }

                typeface = SKTypeface.FromFamilyName(span.FontInformation.FontName, style);
                // If neither system lookup nor the platform provider finds the font, typeface
                // stays null and SKPaint falls back to its default typeface.
                if (typeface == null)
                {
                    // if not found, ask the platform for the typeface
                    var typefaceprovider = ServiceLocator.Instance.CreateTypeFromInterface<ISKTypefaceProvider>();
                    if (typefaceprovider != null)
                    {
                        typeface = typefaceprovider.GetTypeface(span.FontInformation.FontName, span.FontInformation.IsBold, span.FontInformation.IsItalic);
                    }
                }                
            }

            return new SKPaint
            {
                Color = span.FontInformation.FontBrush.ToSKColor(),
                TextSize = fontSize,
                Typeface = typeface,
                Style = SKPaintStyle.StrokeAndFill,
                IsAntialias = antiAlias,
            };
        }

        /// <summary>
        /// Treat spaces in label as advanceable characters to fit alignment logic.
        /// </summary>
        /// <param name="fontPaint">SKPaint font object</param>
        /// <param name="text">String of text</param>
        /// <param name="textRect">Out text dimension</param>
        /// <returns>Width of text with spaces foot print as advanceable of tab characters</returns>
        public static float MeasureTextExt(this SKPaint fontPaint, string text, ref SKRect textRect)
        {
            float width = 0;

            if (!string.IsNullOrEmpty(text) && text.Trim(' ').Length > 0)
            {
                width = fontPaint.MeasureText(text, ref textRect);
            }
            else
            {
                // Empty, null or all-space text is measured as placeholder glyphs, one per character
                // and at least one, so textRect gets a real line height for alignment instead of an
                // empty rectangle. All-space text keeps the advance of its own spaces.
                var putText = new string('/', Math.Max(text?.Length ?? 0, 1));
                width = fontPaint.MeasureText(putText, ref textRect);
                if (!string.IsNullOrEmpty(text))
                {
                    width = fontPaint.MeasureText(text);
                }
            }

            return width;
        }

        /// <summary>
        /// Treat spaces in label as advanceable characters to fit alignment logic..
        /// </summary>
        /// <param name="fontPaint">SKPaint font object</param>
        /// <param name="text">String of text</param>
        /// <returns>Width of text with spaces foot print as advanceable of tab characters</returns>
        public static float MeasureTextExt(this SKPaint fontPaint, string text)
        {
            float width = 0;


            if (!string.IsNullOrEmpty(text))
            {
                width = fontPaint.MeasureText(text);
            }
            else
            {
                // Unlike the overload above, this placeholder has length 0 for empty or null text,
                // so the measured width is that of an empty string.
                var putText = new string('/', text?.Length ?? 0);
                width = fontPaint.MeasureText(putText);
            }

            return width;
        }
    }
}
