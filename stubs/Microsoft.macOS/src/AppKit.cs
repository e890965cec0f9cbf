// Stand-in for AppKit of .NET for macOS: the font manager's list of families, handed on to SkiaSharp's font manager.
using System.Linq;
using SkiaSharp;

namespace AppKit
{
    public class NSFontManager
    {
        public static NSFontManager SharedFontManager { get; } = new NSFontManager();

        public string[] AvailableFontFamilies => SKFontManager.Default.FontFamilies.Distinct().OrderBy(f => f).ToArray();
    }
}
