/*
 * Converts a DYMOBitmap to a System.Drawing.Bitmap through SkiaSharp's desktop conversion of its
 * Skia bitmap.
 */
using SkiaSharp.Views.Desktop;

namespace DYMO.LabelAPI.Windows.Skia
{
    public static class SkiaExtensions
    {
        public static System.Drawing.Bitmap ToBitmap(this DYMOBitmap dymoBitmap)
        {
            return dymoBitmap.SkiaBitmap.ToBitmap();
        }
    }
}
