/*
 * Converts fonts, colors, images, sizes and points to and from TDictionary entries that
 * XmlSerializer can write as property lists. Each conversion into a dictionary stores fields under
 * fixed keys, using only value types that WriteObject accepts: strings, ints, floats and booleans.
 * Each conversion back reads the same keys through the dictionary's As accessors. Images are
 * stored as Base64 PNG text under a single key, and XmlToDouble parses numbers with the
 * serializer's period-separated format.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DYMO.Common
{
    public static class XmlUtils
    {
        /// <summary>
        /// Each key is used by both directions of one conversion, so the two sides must keep the
        /// same spelling.
        /// </summary>
        private const string FontFamilyKey = "FontFamily";
        private const string FontSizeKey = "FontSize";
        private const string UnderlineKey = "Underline";
        private const string StrikeoutKey = "Strikeout";
        private const string BoldKey = "Bold";
        private const string ItalicKey = "Italic";
        private const string FontCharsetKey = "Charset";
        private const string VerticalKey = "Vertical";

        private const string RedKey = "Red";
        private const string GreenKey = "Green";
        private const string BlueKey = "Blue";
        private const string AlphaKey = "Alpha";

        private const string ImageDataKey = "ImageData";

        private const string SizeWidthKey = "Width";
        private const string SizeHeightKey = "Height";

        private const string PointXKey = "X";
        private const string PointYKey = "Y";

        /// <summary>
        /// Size is taken in points, and GdiCharSet is stored as int because WriteObject has no byte
        /// case and would throw on a byte.
        /// </summary>
        public static TDictionary FontToDictionary(Font font)
        {
            return new TDictionary
            {
                { FontFamilyKey, font.FontFamily.Name },
                { FontSizeKey, font.SizeInPoints },
                { FontCharsetKey, (int)font.GdiCharSet },
                { VerticalKey, font.GdiVerticalFont },
                { UnderlineKey, font.Underline },
                { BoldKey, font.Bold },
                { ItalicKey, font.Italic },
                { StrikeoutKey, font.Strikeout }
            };
        }

        public static Font DictionaryToFont(TDictionary dict)
        {
            string fontFamily = dict.AsString(FontFamilyKey);
            float fontSize = dict.AsFloat(FontSizeKey);
            // The stored int is narrowed back to the byte that the Font constructor takes.
            byte charset = (byte)dict.AsInteger(FontCharsetKey);
            bool vertical = dict.AsBool(VerticalKey);
            // Point matches FontToDictionary, which stored SizeInPoints, so the size survives the
            // round trip whatever unit the original font used.
            GraphicsUnit unit = GraphicsUnit.Point;
            // Each true flag is OR-ed in; with Bold and Italic true the style is Bold | Italic.
            FontStyle fontStyle = FontStyle.Regular;
            if (dict.AsBool(BoldKey)) fontStyle |= FontStyle.Bold;
            if (dict.AsBool(UnderlineKey)) fontStyle |= FontStyle.Underline;
            if (dict.AsBool(ItalicKey)) fontStyle |= FontStyle.Italic;
            if (dict.AsBool(StrikeoutKey)) fontStyle |= FontStyle.Strikeout;
            return new Font(fontFamily, fontSize, fontStyle, unit, charset, vertical);
        }

        public static TDictionary ColorToDictionary(Color color)
        {
            // Channels are widened to int because WriteObject supports int but not byte.
            return new TDictionary
            {
                { RedKey, (int)color.R },
                { GreenKey, (int)color.G },
                { BlueKey, (int)color.B },
                { AlphaKey, (int)color.A }
            };
        }

        public static Color DictionaryToColor(TDictionary dict)
        {
            int red = dict.AsInteger(RedKey);
            int green = dict.AsInteger(GreenKey);
            int blue = dict.AsInteger(BlueKey);
            int alpha = dict.AsInteger(AlphaKey);
            // FromArgb throws ArgumentException if any channel is outside 0 to 255.
            return Color.FromArgb(alpha, red, green, blue);
        }

        public static TDictionary ImageToDict(Image image)
        {
            MemoryStream ms = new MemoryStream();
            // GetBuffer returns the whole internal buffer, which may be longer than the PNG, so
            // only the written length is encoded.
            image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            return new TDictionary
            {
                { ImageDataKey, Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length) }
            };
        }

        public static Image DictToImage(TDictionary dict)
        {
            // The MemoryStream is left open, since GDI+ may read from it for as long as the
            // returned Image is in use.
            return Image.FromStream(new MemoryStream(Convert.FromBase64String(dict.AsString(ImageDataKey))));
        }

        public static TDictionary SizeToDictionary(Size size)
        {
            return new TDictionary
            {
                { SizeWidthKey, size.Width },
                { SizeHeightKey, size.Height }
            };
        }

        public static Size DictionaryToSize(TDictionary dict)
        {
            int sizeWidth = dict.AsInteger(SizeWidthKey);
            int sizeHeight = dict.AsInteger(SizeHeightKey);
            return new Size(sizeWidth, sizeHeight);
        }

        public static TDictionary PointToDictionary(Point point)
        {
            return new TDictionary { {PointXKey,point.X}, {PointYKey, point.Y} };
        }

        public static Point DictionaryToPoint(TDictionary dict)
        {
            int pointX = dict.AsInteger(PointXKey);
            int pointY = dict.AsInteger(PointYKey);
            return new Point(pointX, pointY);
        }

        /// <summary>
        /// PointF coordinates are floats, which the serializer writes as real elements.
        /// </summary>
        public static TDictionary PointFToDictionary(PointF point)
        {
            return new TDictionary { { PointXKey, point.X }, { PointYKey, point.Y } };
        }

        public static PointF DictionaryToPointF(TDictionary dict)
        {
            float pointX = dict.AsFloat(PointXKey);
            float pointY = dict.AsFloat(PointYKey);
            return new PointF(pointX, pointY);
        }

        public static double XmlToDouble(string value)
        {
            // Uses the period decimal separator regardless of the current culture, so '1.25'
            // parses as 1.25.
            return double.Parse(value, XmlSerializer.XmlNumberFormatInfo);
        }
    }
}
