/*
 * Builds WPF FormattedText objects from the label API's text. FormattedText takes the whole string
 * of a DYMOFormattedText and formats it with the first span's font. It then walks every line and
 * span to apply each span's typeface, size, underline and brush to its own character range, and
 * sets the alignment. GetFormattedText does the same for a single span, while Typeface and
 * GetDecorator turn a FontInfo into the WPF objects both use.
 */
using System;
using System.Windows;

using System.Windows.Media;


using System.Windows.Media.TextFormatting;

namespace DYMO.LabelAPI.Windows
{
    public static class FormattedTextConverter
    {
        /// <summary>
        /// Its Scale is passed as the pixels-per-dip argument of each FormattedText.
        /// </summary>
        static Resolution _res = new Resolution();

        public static FormattedText FormattedText(this DYMOFormattedText dText)
        {
            // The span offsets assume newLineLen characters between lines in the string; vertical
            // text gets none.
            int newLineLen = Environment.NewLine.Length;
            if (dText.IsVertical)
                newLineLen=0;

            var fd = FlowDirection.LeftToRight;
            var t = dText.ToString();
            FormattedText ft = null;

            if (string.IsNullOrEmpty(t) == false)
            {
                // The whole string starts with the first span's format; the loop below then
                // overrides it range by range.
                var fi = dText.FirstLineTextSpans.FirstSpan.FontInformation;
                System.Windows.Media.NumberSubstitution ns = new NumberSubstitution();
                ft = new FormattedText(t, System.Threading.Thread.CurrentThread.CurrentCulture, fd, fi.Typeface(), fi.FontSize, fi.FontBrush.AsBrush(), ns, _res.Scale); 
                int start = 0;
                int nextStart = 0;
                for (int i = 0; i < dText.LineTextSpans.Count; i++)
                {
                    LineTextSpan lineTextSpan = dText.LineTextSpans[i];
                    start = nextStart;
                    int end = 0;
                    for (int j = 0; j < lineTextSpan.TextSpans.Count; j++)
                    {
                        DYMO.LabelAPI.TextSpan textSpan = lineTextSpan.TextSpans[j];
                        // end is the last index of the span, so start plus length minus 1.
                        end = start + textSpan.Text.Length - 1;
                        if (textSpan.Text.Length > 0)
                        {
                            int len = end - start + 1;
                            var str = t.Substring(start, len);

                            var tfi = textSpan.FontInformation;
                            var brush = textSpan.FontInformation.FontBrush.AsBrush();

                            ft.SetFontTypeface(tfi.Typeface(), start, len);
                            ft.SetFontSize(tfi.FontSize, start, len);
                            ft.SetTextDecorations(tfi.GetDecorator(), start, len);
                            ft.SetForegroundBrush(brush, start, len);
                        }
                        else
                        {
                            // An empty span sets end to start - 1, so the next span starts at the
                            // same index.
                            end = start - 1;
                        }



                        // The last span of a line does not move start; nextStart below carries the
                        // position onto the next line.
                        if (j != lineTextSpan.TextSpans.Count - 1)
                        {
                            start = end + 1;
                        }
                    }
                    // Skips the line break: with lines ab and c and a two-character newline, the
                    // first line ends at 1, so the next starts at 1 + 2 + 1 = 4.
                    nextStart = end + newLineLen + 1;

                }
                // Left stays for any alignment other than Center or Right.
                ft.TextAlignment = TextAlignment.Left;
                switch (dText.HorizontalAlignment)
                {
                    case EHorizAlignment.Center:
                        ft.TextAlignment = TextAlignment.Center;
                        break;
                    case EHorizAlignment.Right:
                        ft.TextAlignment = TextAlignment.Right;
                        break;
                }
            }
            else
            {
                // Empty text still gets a FormattedText carrying the first span's format, so the
                // caller receives an object rather than null.
                var fi = dText.FirstLineTextSpans.FirstSpan.FontInformation;

                System.Windows.Media.NumberSubstitution ns = new NumberSubstitution();
                ft = new FormattedText(t, System.Threading.Thread.CurrentThread.CurrentCulture, fd, fi.Typeface(), fi.FontSize, fi.FontBrush.AsBrush(),ns ,_res.Scale); 
            }

            return ft;
        }

        public  static FormattedText GetFormattedText(this TextSpan textSpan)
        {
            FormattedText ft = new FormattedText(  textSpan.Text, System.Threading.Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, textSpan.FontInformation.Typeface(),  textSpan.FontInformation.FontSize, textSpan.FontInformation.FontBrush.AsBrush(), new NumberSubstitution(), _res.Scale);

            FontInfo tfi = textSpan.FontInformation;
            var brush = textSpan.FontInformation.FontBrush.AsBrush();
            ft.SetFontTypeface(tfi.Typeface(), 0, textSpan.Text.Length);
            ft.SetFontSize(tfi.FontSize, 0, textSpan.Text.Length);
            ft.SetTextDecorations(tfi.GetDecorator(), 0, textSpan.Text.Length);
            ft.SetForegroundBrush(brush, 0, textSpan.Text.Length);

            return ft;
        }

        public static Typeface Typeface(this FontInfo fontInfo)
        {
            FontStyle style = FontStyles.Normal;
            if (fontInfo.IsItalic)
                style = FontStyles.Italic;

            FontWeight weight = FontWeights.Normal;
            if (fontInfo.IsBold)
                weight = FontWeights.Bold;


            FontStretch stretch = System.Windows.FontStretches.Normal;

            
            // Stretch is always normal; only italic and bold come from the FontInfo.
            Typeface typeface = new Typeface(new FontFamily(fontInfo.FontName), style, weight, stretch);

            return typeface;
        }

        public static TextDecorationCollection GetDecorator(this FontInfo fontInfo)
        {
            TextDecorationCollection decorator = new TextDecorationCollection();

            if (fontInfo.IsUnderline)
                decorator.Add(System.Windows.TextDecorations.Underline);

            // Freezing makes the collection read-only, so it can be shared and used across
            // threads.
            decorator.Freeze();
            return decorator;
        }
    }
}
