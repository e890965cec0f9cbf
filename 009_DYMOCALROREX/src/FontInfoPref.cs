/*
 * Stores a font choice as a settings value. FontInfoPref wraps a FontInfo, and its type converter
 * writes it as pipe-separated text of name, size in points and style, then reads that text back
 * into a new FontInfo. Reading tolerates missing or bad parts by falling back to Arial, 12 points
 * and no style.
 */
namespace DYMO.CALROREX
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Text;
    using DYMO.Common;
    using DYMO.CALROREX.Runtime;


    [TypeConverter(typeof(FontInfoPrefConverter))]
    public class FontInfoPref
	{
        private readonly FontInfo _fontInfo;//font info

        /// <summary>
        /// Gets font info
        /// </summary>
        public FontInfo FontInfo { get { return this._fontInfo; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fontInfo">font info</param>
        public FontInfoPref(FontInfo fontInfo)
        {
            this._fontInfo = fontInfo;
        }
    }

    public class FontInfoPrefConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Joins name, size and style with '|'; the culture argument is not used when the size is
        /// appended.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                FontInfoPref fontInfoPref = value as FontInfoPref;
                FontInfo fontInfo = fontInfoPref.FontInfo;

                StringBuilder sb = new StringBuilder();
                sb.Append(fontInfo.Name);
                sb.Append("|");
                sb.Append(fontInfo.SizeInPoints);
                sb.Append("|");
                sb.Append(fontInfo.CompositStyle);

                return sb.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;

            // Null, a non-string value or empty text all become the default text, so the result is
            // never null.
            if (string.IsNullOrEmpty(s))
            {
                s = "Arial|12|None";
            }

            string[] items = s.Split('|');

            // Split always returns at least one part, so the name is the text before the first
            // '|'.
            string fontName = "Arial";
            if (items.Length > 0)
            {
                fontName = items[0];
            }

            double fontSize = 12;
            if (items.Length > 1)
            {
                if (!double.TryParse(items[1], out fontSize))
                {
                    fontSize = 12;
                }

                // A parsed size is clamped to 4..999: "Arial|2" yields 4, "Arial|1500" yields 999,
                // and "Arial|abc" yields 12.
                fontSize = Math.Max(Math.Min(fontSize, 999), 4);
            }

            FontInfo.Style style = FontInfo.Style.None;
            if (items.Length > 2)
            {
                // With no third part the style stays None; otherwise the helper turns the text
                // into the style value.
                style = Tools.StringToEnum<FontInfo.Style>(items[2]);
            }

            return new FontInfoPref(new FontInfo(fontName, fontSize, style, true));
        }
    }
}
