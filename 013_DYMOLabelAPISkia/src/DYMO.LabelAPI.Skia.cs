/*
 * Bridges the label API's drawing types to SkiaSharp and rasterizes labels into Skia bitmaps.
 * CommonSKTypefaceProvider resolves fonts and caches one font loaded from an embedded resource.
 * The extension methods convert colors, points, rectangles and dash patterns, and build text
 * paints whose typeface comes from whatever ISKTypefaceProvider the service locator supplies.
 * SkiaBitmapFactory offers three ways to render a label: Create renders the whole label, crops it
 * to the layout bounds and redraws the crop at the layout position on a fresh bitmap, while
 * CreateWithOffsets and CreateTrimmed render once with shifted drawing offsets. Each path creates
 * a renderer through LabelFactory, assigns the label, wraps a canvas in a drawing context and
 * passes a RenderInfo to Render.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;
using System;
using System.Linq;
using System.Reflection;

namespace DYMO.LabelAPI.Skia
{
    /// <summary>
    /// Exported under ISKTypefaceProvider; GetFontPaint fetches its provider from the service
    /// locator, so registering another implementation, or a subclass overriding the virtual
    /// GetTypeface, changes the typeface behind every paint it builds.
    /// </summary>
    [DYMOExport(typeof(ISKTypefaceProvider), true)]
    public class CommonSKTypefaceProvider : ISKTypefaceProvider
    {
        /// <summary>
        /// Cache for the embedded font, loaded on the first matching request and returned on later
        /// ones; it is per instance, so each provider instance loads its own copy.
        /// </summary>
        SKTypeface _uspsTypeface;

        public virtual SKTypeface GetTypeface(string name, bool isBold, bool isItalic)
        {
            // Exact, case-sensitive match; any other name, including different casing, goes to the
            // family lookup below.
            if (name == "USPSIMBStandard")
            {
                if (_uspsTypeface == null)
                {
                    var resourceName = "DYMO.LabelAPI.Resources.USPSIMBStandard.ttf";
                    // Locates the resource in the assembly that defines ILabel, not the calling
                    // assembly, so the resource name must exist there.
                    var assembly = typeof(ILabel<ILayoutManager>).GetTypeInfo().Assembly;
                    // The stream is disposed right after the typeface is created from it.
                    using (var stream = assembly.GetManifestResourceStream(resourceName))
                    {
                        _uspsTypeface = SKTypeface.FromStream(stream);
                    }
                }

                return _uspsTypeface;
            }
            else
            {
                // Maps the two flags onto four styles, e.g. isBold=true and isItalic=false give
                // Bold, both true give BoldItalic, both false stay Normal.
                SKFontStyle style = SKFontStyle.Normal;
                if (isBold)
                {
                    style = isItalic ? SKFontStyle.BoldItalic : SKFontStyle.Bold;
                }
                else if (isItalic)
                {
                    style = SKFontStyle.Italic;
                }

                return SKTypeface.FromFamilyName(name, style);
            }
        }
    }

    public static class ExtensionMethods
    {
        public static SKColor ToSKColor(this IDYMOBrush brush)
        {
            // Reads the color from the brush viewed as a DYMOSolidColorBrush and converts it with
            // the DYMOColor overload below.
            return (brush as DYMOSolidColorBrush).Color.ToSKColor();
        }

        public static SKColor ToSKColor(this DYMOColor color)
        {
            // Channels are 0..1 floats scaled by 255 and truncated by the byte cast, e.g. 0.5
            // gives 127.5 and then 127, 1.0 gives 255.
            byte alpha = (byte)(color.A * 255.0f);
            byte red = (byte)(color.R * 255.0f);
            byte green = (byte)(color.G * 255.0f);
            byte blue = (byte)(color.B * 255.0f);
            // SKColor takes red, green, blue, then alpha, unlike the A-first order read above.
            return new SKColor(red, green, blue, alpha);
        }

        public static SKPoint ToSKPoint(this DYMOPoint point)
        {
            return new SKPoint(point.X, point.Y);
        }

        public static SKRect ToSKRect(this DYMORect rect)
        {
            return new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        public static DYMORect ToDYMORect(this SKRect rect)
        {
            // Converts edges to origin plus size, e.g. SKRect(10, 20, 110, 70) becomes
            // DYMORect(10, 20, 100, 50).
            return new DYMORect(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        public static SKPathEffect ToSKPathEffect(this EDashPattern pattern, float thickness)
        {
            // Base intervals are in units of line thickness and alternate on, off lengths; every
            // array has an even count, as a dash effect expects.
            float[] pattern2;

            switch (pattern)
            {
                case EDashPattern.DottedLine:
                    pattern2 = new float[2] { 1, 1 };
                    break;
                case EDashPattern.FlatDottedLine:
                    pattern2 = new float[2] { 2, 1 };
                    break;
                case EDashPattern.LongDashes:
                    pattern2 = new float[2] { 5, 2 };
                    break;
                case EDashPattern.LongIrregularDashes:
                    pattern2 = new float[4] { 2, 1, 10, 1 };
                    break;
                case EDashPattern.LongIrregularDashes1:
                    pattern2 = new float[6] { 10, 1, 2, 1, 2, 1 };
                    break;
                case EDashPattern.ShortDashes:
                    pattern2 = new float[2] { 3, 2 };
                    break;
                case EDashPattern.ShortIrregularDashes:
                    pattern2 = new float[4] { 2, 1, 5, 1 };
                    break;
                case EDashPattern.SolidLine:
                // SolidLine and any value not listed share the zero-length intervals.
                default:
                    pattern2 = new float[2] { 0, 0 };
                    break;
            }

            // Scales each interval by thickness, e.g. LongDashes at thickness 2 gives {10, 4}: 10
            // px dash, 4 px gap.
            float[] patternArray = pattern2.Select(p => p * thickness).ToArray();

            // Phase 0 starts the pattern at the beginning of the path with its first "on"
            // interval.
            return SKPathEffect.CreateDash(patternArray, 0);
        }

        public static SKPaint GetFontPaint(this TextSpan span, IResolution resolution, bool antiAlias = true)
        {
            // Converts the span's point size to pixels for the given resolution, then builds the
            // paint through the float overload.
            return span.GetFontPaint(ResolutionHelper.ToPixelFromPoint(span.FontInformation.FontSize, resolution), antiAlias);
        }

        public static SKPaint GetFontPaint(this TextSpan span, float fontSize, bool antiAlias = true)
        {
            var fontName = span.FontInformation.FontName;
            var isBold = span.FontInformation.IsBold;
            var isItalic = span.FontInformation.IsItalic;

            // The provider is resolved from the locator on every call, not kept between calls.
            var provider = ServiceLocator.Instance.CreateTypeFromInterface<ISKTypefaceProvider>();
            var typeface = provider.GetTypeface(fontName, isBold, isItalic);

            // StrokeAndFill draws glyph outlines as well as their interior, so text renders
            // slightly heavier than fill alone.
            return new SKPaint()
            {
                Color = span.FontInformation.FontBrush.ToSKColor(),
                TextSize = fontSize,
                Typeface = typeface,
                Style = SKPaintStyle.StrokeAndFill,
                IsAntialias = antiAlias
            };
        }

        /// <summary>
        /// Cross-platform returns same as WPF
        /// Returns measured text width and sets given rectangle to bounds of measured text.
        /// NOTE: Added hack, because iOS returns different line height of 1 char than android.
        /// so fake some extra text at end.
        /// </summary>
        public static float MeasureTextExt(this SKPaint fontPaint, string text, ref SKRect textRect)
        {
            // Returns the measured width; textRect is overwritten through ref with the bounds of
            // whatever string was measured.
            float bounds = 0;
            if (!string.IsNullOrEmpty(text))
            {
                // A trailing space gets a "|" appended so the space counts toward the width, e.g.
                // "ab " is measured as "ab |".
                string fakeText = GetTextWithExtraString(text);
                bounds = fontPaint.MeasureText(fakeText, ref textRect);
            }
            else
            {
                // Empty input is measured as a single '/' (length clamped to at least 1), so
                // textRect gets a one-glyph height rather than empty bounds.
                string bigString = GetTextForUnderscores(Math.Max(text.Length, 1));
                bounds = fontPaint.MeasureText(bigString, ref textRect);
            }

            return bounds;

        }

        /// <summary>
        /// 'Fake' extra text is needed at end for each platform to return similar text width
        /// </summary>
        public static float MeasureTextExt(this SKPaint fontPaint, string text)
        {
            string fakeText = GetTextWithExtraString(text);

            // Non-empty input returns MeasureText's width directly; only empty input reaches the
            // '/' run below.
            if (!string.IsNullOrEmpty(fakeText))
            {
                return fontPaint.MeasureText(text);
            }

            string bigString = GetTextForUnderscores(text.Length);
            return fontPaint.MeasureText(bigString);
        }

        static string GetTextWithExtraString(string text)
        {
            // Only a literal trailing space triggers the marker; a trailing tab or other
            // whitespace does not match EndsWith(" ").
            if (text.EndsWith(" "))
            {
                return text + "|";
            }

            return text;
        }

        static string GetTextForUnderscores(int length)
        {
            // Builds a run of '/' of the given length, e.g. 3 gives "///".
            return new string('/', length);
        }
    }
}

namespace DYMO.LabelAPI.Skia
{
    /// <summary>
    /// Exported under IBitmapFactory; each public method returns a new SkiaDYMOBitmap wrapping its
    /// own bitmap.
    /// </summary>
    [DYMOExport(typeof(IBitmapFactory), true)]
    class SkiaBitmapFactory : IBitmapFactory
    {
        /// <summary>
        /// Renders with die-cut offsets applied, crops to the layout bounds, then redraws that crop
        /// onto a plain label-size bitmap.
        /// </summary>
        public IDYMOBitmap Create(ILabel<ILayoutManager> label, IResolution resolution, bool isMirrored, bool antiAlias)
        {
            // Get the trimmed bitmap
            var trimmedBitmap = TrimSKBitmap(RenderLabelToSKBitmap(label, resolution, true, isMirrored, antiAlias), label, resolution, isMirrored);

            // Draw it to a new bitmap with the offsets added to achieve the accurate representation
            int offsetWidth;
            int offsetHeight;

            // applyOffsets is false here, so both out values stay zero and the bitmap is the label
            // size in whole pixels.
            var bitmap = GetBitmapForRender(label, resolution, false, out offsetWidth, out offsetHeight);
            // Filling with the label background keeps the area outside the drawn crop in the
            // label's color.
            bitmap.Erase(label.LabelInfo.BackgroundColor.ToSKColor());

            SKCanvas skcanvas = new SKCanvas(bitmap);
            var x = ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Left, resolution);
            var y = ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Top, resolution);
            // Places the crop at the layout's top-left; e.g. at a resolution of 300 px per inch, a
            // 0.1 in layout left gives x = 30.
            skcanvas.DrawBitmap(trimmedBitmap, x, y);

            return new SkiaDYMOBitmap(bitmap);
        }

        public IDYMOBitmap CreateWithOffsets(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored, bool antiAlias)
        {
            int additionalWidth = 0;
            int additionalHeight = 0;

            // We need more space
            if (label.RollOrientation() != ELabelOrientation.Portrait)
            {
                // Width grows by however far offsets.X exceeds the label's spare width, e.g.
                // offset 60 px with 40 px spare adds 20 px; zero or negative adds nothing.
                float tmpAdditionalWidth = (offsets.X - ResolutionHelper.ToPixelFromInches(label.LabelSize.Width - label.LayoutBounds.Size.Width, resolution));
                if (tmpAdditionalWidth > 0)
                {
                    additionalWidth = (int)tmpAdditionalWidth;
                }
            }
            else
            {
                // Only a negative Y offset enlarges the height, by its magnitude, e.g. Y = -15
                // adds 15 px.
                if (offsets.Y < 0)
                {
                    additionalHeight = (int)-offsets.Y;
                }
            }

            var totalWidth = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Width, resolution) + additionalWidth;
            var totalHeight = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Height, resolution) + additionalHeight;

            // Image with offsets in label size, render the bitmap and return it
            SKBitmap bitmap = new SKBitmap(totalWidth, totalHeight);
            bitmap.Erase(label.LabelInfo.BackgroundColor.ToSKColor());

            var labelRenderer = LabelFactory.CreateRenderer(resolution);
            labelRenderer.Label = label;
            SKCanvas skcanvas = new SKCanvas(bitmap);

            var context = SkiaDrawingContextFactory.CreateDrawingContext(skcanvas, resolution, antiAlias, false);

            // Draw a mirrored label if needed.
            if (isMirrored)
            {
                // Mirrors around the vertical line through the center of the shifted layout,
                // offsets.X plus half the layout width.
                skcanvas.Scale(-1, 1, offsets.X + (ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Size.Width, resolution) / 2f), 0);
            }

            // Subtracting the layout's left/top puts the layout origin at the requested offset;
            // when height was added, Y is treated as 0 so drawing starts at the top edge. Values
            // are rounded to whole pixels.
            var drawingOffsets = new DYMOPoint((float)Math.Round(offsets.X - ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Left, resolution)), (float)Math.Round((additionalHeight > 0 ? 0 : offsets.Y) - ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Top, resolution)));
            RenderInfo renderInfo = new RenderInfo(context, false, true, true, drawingOffsets);
            labelRenderer.Render(label, renderInfo);

            return new SkiaDYMOBitmap(bitmap);
        }

        public IDYMOBitmap CreateTrimmed(ILabel<ILayoutManager> label, IResolution resolution, bool isMirrored, bool antiAlias, int? sizeOverride = default)
        {

            // Bitmap is sized to the layout bounds, rounded rather than truncated as in the other
            // paths.
            int width = (int)Math.Round(ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Size.Width, resolution));
            int height = (int)Math.Round(ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Size.Height, resolution));
            int actualWidth = width;
            int actualHeight = height;
            // The override replaces only the size across the tape: height in landscape, width
            // otherwise.
            if (sizeOverride != null)
            {
                if (label.Orientation == ELabelOrientation.Landscape)
                    actualHeight = sizeOverride.Value;
                else
                    actualWidth = sizeOverride.Value;
            }

            // Draw the whole label to this bitmap.
            SKBitmap bitmap = new SKBitmap(actualWidth, actualHeight);
            bitmap.Erase(label.LabelInfo.BackgroundColor.ToSKColor());

            ILabelRenderer labelRenderer = LabelFactory.CreateRenderer(resolution);
            labelRenderer.Label = label;
            SKCanvas skcanvas = new SKCanvas(bitmap);

            var context = SkiaDrawingContextFactory.CreateDrawingContext(skcanvas, resolution, antiAlias, false);

            // Draw a mirrored label if needed.
            if (isMirrored)
            {
                // Mirrors around the bitmap center, which includes any override size.
                skcanvas.Scale(-1, 1, bitmap.Width / 2f, 0);
            }

            int xoffset = 0, yoffset = 0;
            if (label.Orientation == ELabelOrientation.Landscape)
            {
                // Centers content across the tape, e.g. height 100 and override 140 give yoffset
                // 20; integer division truncates, so 141 also gives 20. A smaller override gives a
                // negative offset, centering the layout and clipping both edges.
                yoffset = sizeOverride == null ? 0 : (sizeOverride.Value - height) / 2;
            }
            else
            {
                xoffset = sizeOverride == null ? 0 : (sizeOverride.Value - width) / 2;
            }

            // Removing the layout's left/top puts its top-left at (xoffset, yoffset) in the
            // bitmap.
            var offsets = new DYMOPoint((float)Math.Round(-ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Left, resolution)) + xoffset, (float)Math.Round(-ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Top, resolution)) + yoffset);
            RenderInfo renderInfo = new RenderInfo(context, false, true, true, offsets);
            labelRenderer.Render(label, renderInfo);

            return new SkiaDYMOBitmap(bitmap);
        }

        /// <summary>
        /// Render the whole label
        /// </summary>
        private static SKBitmap RenderLabelToSKBitmap(ILabel<ILayoutManager> label, IResolution resolution, bool applyOffsets, bool isMirrored, bool antiAlias)
        {
            // The renderer must have its label set before Render is called below.
            ILabelRenderer labelRenderer = LabelFactory.CreateRenderer(resolution);
            labelRenderer.Label = label;

            int rightOffset;
            int topOffset;

            // With applyOffsets true and die-cut paper, the bitmap is enlarged by the die-cut
            // offset in pixels.
            var bitmap = GetBitmapForRender(label, resolution, applyOffsets, out rightOffset, out topOffset);

            // Use lable after setting the rendered so it uses the correct one
            bitmap.Erase(label.LabelInfo.BackgroundColor.ToSKColor());

            SKCanvas skcanvas = new SKCanvas(bitmap);

            var context = SkiaDrawingContextFactory.CreateDrawingContext(skcanvas, resolution, antiAlias, false);

            // Draw a mirrored label if needed.
            if (isMirrored)
            {
                skcanvas.Scale(-1, 1, bitmap.Width / 2f, 0);
            }

            // For some reason the original y offset of the layout is lost so we apply it manually here
            RenderInfo renderInfo;
            if (applyOffsets)
            {
                // Only a Portrait roll orientation gets an explicit offset; the point is built as (topOffset,
                // rightOffset), so the two values swap axes for the rotated layout.
                if (label.RollOrientation() == ELabelOrientation.Portrait)
                {
                    renderInfo = new RenderInfo(context, false, true, true, new DYMOPoint(topOffset, rightOffset));
                }
                else
                {
                    // Non-portrait roll orientation draws without explicit offsets; the offsets
                    // only enlarged the bitmap.
                    renderInfo = new RenderInfo(context, false, true);
                }
            }
            else
            {
                renderInfo = new RenderInfo(context, false, true);
            }
            labelRenderer.Render(label, renderInfo);

            return bitmap;
        }

        /// <summary>
        /// This returns a bitmap with the correct size to render a label with offsets
        /// </summary>
        private static SKBitmap GetBitmapForRender(ILabel<ILayoutManager> label, IResolution resolution, bool applyOffsets, out int offsetWidth, out int offsetHeight)
        {
            // Both outputs stay zero unless offsets are requested and the paper is die-cut.
            offsetWidth = 0;
            offsetHeight = 0;

            if (applyOffsets && label.PaperInfo is IDieCutPaperInfo)
            {
                var diepaper = label.PaperInfo as IDieCutPaperInfo;
                // The offset's Y feeds offsetWidth and its X feeds offsetHeight, e.g. an X offset
                // of 0.2 in becomes offsetHeight.
                offsetWidth = (int)ResolutionHelper.ToPixelFromInches(diepaper.Offset.Y, resolution);
                offsetHeight = (int)ResolutionHelper.ToPixelFromInches(diepaper.Offset.X, resolution);
            }

            // We need to swap widht/height if its a circular print
            // because label e.g. has max size of 1x1, but this can yield 1.2x1.0 circle, where
            // 0.2" is horizontal offset.
            if (label.RollOrientation() == ELabelOrientation.Portrait)
            {
                // Portrait adds offsetWidth to width and offsetHeight to height; the other branch
                // crosses them.
                var w = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Width, resolution) + offsetWidth;
                var h = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Height, resolution) + offsetHeight;
                return new SKBitmap(w, h);
            }
            else
            {
                var w = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Width, resolution) + offsetHeight;
                var h = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Height, resolution) + offsetWidth;
                return new SKBitmap(w, h);
            }
        }

        /// <summary>
        /// Crops the rendered bitmap to the layout bounds in pixels; top and bottom come straight
        /// from the layout rectangle.
        /// </summary>
        private static SKBitmap TrimSKBitmap(SKBitmap skBmp, ILabel<ILayoutManager> label, IResolution resolution, bool isMirrored)
        {
            var labelPixels = ResolutionHelper.ToPixelFromInches(label.LabelSize, resolution);
            var layoutPixels = ResolutionHelper.ToPixelFromInches(label.LayoutBounds, resolution);

            int top = (int)Math.Round(layoutPixels.Top);
            int bottom = (int)Math.Round(layoutPixels.Bottom);
            int left;
            int right;

            // Mirroring reflects the horizontal range across the label width, e.g. label 300 px,
            // layout 20..200 gives crop 100..280.
            if (isMirrored)
            {
                left = (int)Math.Round(labelPixels.Width - layoutPixels.Right);
                right = (int)Math.Round(labelPixels.Width - layoutPixels.Left);
            }
            else
            {
                left = (int)Math.Round(layoutPixels.Left);
                right = (int)Math.Round(layoutPixels.Right);
            }

            var cropRect = new SKRectI(left, top, right, bottom);
            var target = new SKBitmap(cropRect.Width, cropRect.Height);
            // Copies the crop rectangle of the rendered bitmap into the target bitmap, which is
            // returned as the trimmed result.
            skBmp.ExtractSubset(target, cropRect);
            return target;
        }
    }
}
