/*
 * Measures a TextSpan through the Skia paint that the span builds for either an explicit font size
 * or a resolution. Each paint lives only for one call and is disposed at the end of its using
 * block.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Skia
{
    [DYMOExport(typeof(ITextMeasurer))]
    internal class SkiaTextMeasurer : ITextMeasurer
    {
        public float MeasureText(TextSpan span, float fontSize)
        {
            using (var current = span.GetFontPaint(fontSize, true))
            {
                var bounds = new SkiaSharp.SKRect();
                current.MeasureTextExt(span.Text, ref bounds);
                // The result is the width of the bounds rectangle filled by the call, not the
                // call's own return value.
                return bounds.Width;
            }
        }

        public float MeasureText(TextSpan span, IResolution resolution)
        {
            using (var current = span.GetFontPaint(resolution, true))
            {
                var bounds = new SkiaSharp.SKRect();
                current.MeasureTextExt(span.Text, ref bounds);
                return bounds.Width;
            }
        }

        public float GetTextSpacing(TextSpan span, float fontSize)
        {
            using (var current = span.GetFontPaint(fontSize, true))
            {
                // FontSpacing is Skia's recommended distance between consecutive lines of text for
                // this font.
                return current.FontSpacing;
            }
        }
    }
}
