/*
 * Maps the italic, bold and underline flags of a FontInfo to the matching WPF font style, weight
 * and text decorations.
 */
using System.Windows;

namespace DYMO.LabelAPI.Windows
{
    public static class FontInfoExtensions
    {
        public static FontStyle FontStyle(this FontInfo fontInfo)
        {
            FontStyle style = FontStyles.Normal;
            if (fontInfo.IsItalic)
                style = FontStyles.Italic;
            return style;
        }

        public static FontWeight FontWeight(this FontInfo fontInfo)
        {
            if (fontInfo.IsBold)
                return FontWeights.Bold;
            return FontWeights.Normal;
        }

        public static TextDecorationCollection TextDecorations(this FontInfo fontInfo)
        {
            // Underlined text gets the shared WPF underline collection; otherwise a new empty
            // collection is returned.
            if (fontInfo.IsUnderline)
                return System.Windows.TextDecorations.Underline;
            return new TextDecorationCollection();
        }
    }
}
