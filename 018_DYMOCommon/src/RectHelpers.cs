/*
 * Adds a Clone extension for WPF Rect that keeps Rect.Empty empty and copies other rectangles.
 */
using System.Windows;

namespace DYMO.Common
{
    public static class RectHelpers
    {
        public static object Clone(this Rect rect)
        {
            return rect.IsEmpty ? Rect.Empty : new Rect { X = rect.X, Y = rect.Y, Height = rect.Height, Width = rect.Width };
        }
    }
}
