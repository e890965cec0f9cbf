/*
 * Declares a lookup that returns a SkiaSharp typeface for a font name, weight and slant.
 */
using SkiaSharp;

namespace DYMO.LabelAPI.Skia
{
    public interface ISKTypefaceProvider
    {
        SKTypeface GetTypeface(string name, bool isBold, bool isItalic);        
    }
}
