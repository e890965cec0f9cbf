/*
 * Reads typed values (text, numbers, booleans, enums, geometry, colors, fonts, bitmaps and
 * attributed strings) from the child elements of one XML element. Each accessor finds a child of
 * the root by name; overloads without a default expect the child to exist, while overloads with a
 * default return that default only when the child is missing. Geometry, color and font values come
 * from the child's attributes rather than its text. Nested reads create new retrievers over
 * sub-elements that inherit the parent's format provider and version number, so one parsing setup
 * carries through the whole tree.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml;

namespace DYMO.Common
{
    public class XmlRetriever
    {
        /// <summary>
        /// Element whose direct children are looked up by name; the XmlElement indexer returns the
        /// first child element with that name, or null if there is none.
        /// </summary>
        private readonly XmlElement _root;
        /// <summary>
        /// Used for every numeric parse below but not for bool.Parse; with a provider whose decimal
        /// separator is a comma, "1,5" parses as 1.5.
        /// </summary>
        private readonly IFormatProvider _numberFormatProvider;
        /// <summary>
        /// Not used by any parse here; it is only exposed and handed on to child retrievers.
        /// </summary>
        private readonly VersionNumber _versionNumber;

        #region Properties
        
        public XmlElement Root
        {
            [NoCoverage]
            get { return _root; }
        }

        public IFormatProvider NumberFormatProvider
        {
            [NoCoverage]
            get { return _numberFormatProvider; }
        }

        public VersionNumber VersionNumber
        {
            [NoCoverage]
            get { return _versionNumber; }
        }
        #endregion

        #region Constructors
        
        public XmlRetriever(XmlElement root, IFormatProvider numberFormatProvider, VersionNumber versionNumber)
        {
            _root = root;
            _numberFormatProvider = numberFormatProvider;
            _versionNumber = versionNumber;
        }
        
        /// <summary>
        /// Builds a retriever over a sub-element that parses exactly as its parent does, because it
        /// copies the parent's provider and version.
        /// </summary>
        public XmlRetriever(XmlElement root, XmlRetriever xmlRetriever)
        {
            _root = root;
            _numberFormatProvider = xmlRetriever._numberFormatProvider;
            _versionNumber = xmlRetriever._versionNumber;
        }

        #endregion

        #region Basic methods

        /// <summary>
        /// A missing child makes the indexer return null, so reading InnerText throws
        /// NullReferenceException; InnerText joins the text of all descendants.
        /// </summary>
        public String AsString(string elemName)
        {
            return _root[elemName].InnerText;
        }        
        /// <summary>
        /// The default applies only to an absent element; a present but empty element returns an
        /// empty string.
        /// </summary>
        public String AsString(string elemName, string defaultValue)
        {
            XmlElement elem = _root[elemName];
            if (elem != null)
                return elem.InnerText;

            return defaultValue;
        }
        
        /// <summary>
        /// bool.Parse accepts "true" or "false" in any case, with surrounding whitespace, and
        /// throws FormatException on anything else, such as "1".
        /// </summary>
        public bool AsBool(string elemName)
        {
            return bool.Parse(_root[elemName].InnerText);
        }
        
        /// <summary>
        /// A present but malformed value still throws; the default covers absence only.
        /// </summary>
        public bool AsBool(string elemName, bool defaultValue)
        {
            XmlElement elem = _root[elemName];
            if (elem != null)
                return bool.Parse(elem.InnerText);

            return defaultValue;
        }
        
        /// <summary>
        /// The text-to-enum conversion is delegated to Tools.StringToEnum.
        /// </summary>
        public T AsEnum<T>(string elemName)
        {
            return Tools.StringToEnum<T>(_root[elemName].InnerText);
        }
        
        public T AsEnum<T>(string elemName, T defaultValue)
        {
            XmlElement elem = _root[elemName];
            if (elem == null)
                return defaultValue;
            
            return Tools.StringToEnum<T>(elem.InnerText);
        }
        public float AsFloat(string elemName)
        {
            return float.Parse(_root[elemName].InnerText, _numberFormatProvider);
        }
        
        public float AsFloat(string elemName, float defaultValue)
        {
            XmlElement elem = _root[elemName];
            if (elem == null)
                return defaultValue;
            
            return float.Parse(elem.InnerText, _numberFormatProvider);
        }
        
        /// <summary>
        /// Parses the given element itself rather than looking up a child of the root.
        /// </summary>
        public float AsFloat(XmlElement elem)
        {
            return float.Parse(elem.InnerText, _numberFormatProvider);
        }

        public int AsInt(string elemName)
        {
            return int.Parse(_root[elemName].InnerText, _numberFormatProvider);
        }
        
        public int AsInt(string elemName, int defaultValue)
        {
            XmlElement elem = _root[elemName];
            if (elem == null)
                return defaultValue;
            
            return int.Parse(elem.InnerText, _numberFormatProvider);
        }
        
        public RectangleF AsRectangleF(string elemName)
        {
            return AsRectangleF(_root[elemName]);
        }
        
        /// <summary>
        /// Needs X, Y, Width and Height attributes; a missing one makes Attributes[...] return null
        /// and .Value throw. Example: X="1.5" Y="2" Width="10" Height="4" gives RectangleF(1.5, 2,
        /// 10, 4).
        /// </summary>
        public RectangleF AsRectangleF(XmlElement elem)
        {
            return new RectangleF(float.Parse(elem.Attributes["X"].Value, _numberFormatProvider),
                                  float.Parse(elem.Attributes["Y"].Value, _numberFormatProvider),
                                  float.Parse(elem.Attributes["Width"].Value, _numberFormatProvider),
                                  float.Parse(elem.Attributes["Height"].Value, _numberFormatProvider));
        }
        
        /// <summary>
        /// Integer variant of the rectangle reader, so a fractional value such as Width="10.5"
        /// throws FormatException.
        /// </summary>
        public Rectangle AsRectangle(string elemName)
        {
            XmlElement elem = _root[elemName];
            return new Rectangle(int.Parse(elem.Attributes["X"].Value, _numberFormatProvider),
                                 int.Parse(elem.Attributes["Y"].Value, _numberFormatProvider),
                                 int.Parse(elem.Attributes["Width"].Value, _numberFormatProvider),
                                 int.Parse(elem.Attributes["Height"].Value, _numberFormatProvider));
        }
        
        public SizeF AsSizeF(string elemName)
        {
            return AsSizeF(_root[elemName]);
        }
        
        public SizeF AsSizeF(XmlElement elem)
        {
            return new SizeF(float.Parse(elem.Attributes["Width"].Value, _numberFormatProvider),
                             float.Parse(elem.Attributes["Height"].Value, _numberFormatProvider));
        }
        
        /// <summary>
        /// Falls back to the default only when the child is missing, then reuses the
        /// attribute-based reader.
        /// </summary>
        public SizeF AsSizeF(string elemName, SizeF defaultValue)
        {
            XmlElement elem = _root[elemName];
            if (elem == null)
                return defaultValue;

            return AsSizeF(elem);
        }
        
        public PointF AsPointF(string elemName)
        {
            return AsPointF(_root[elemName]);
        }
        
        public PointF AsPointF(XmlElement elem)
        {
            return new PointF(float.Parse(elem.Attributes["X"].Value, _numberFormatProvider),
                              float.Parse(elem.Attributes["Y"].Value, _numberFormatProvider));
        }
        
        public Point AsPoint(string elemName)
        {
            XmlElement elem = _root[elemName];
            return new Point(int.Parse(elem.Attributes["X"].Value, _numberFormatProvider),
                             int.Parse(elem.Attributes["Y"].Value, _numberFormatProvider));
        }
        
        public Size AsSize(string elemName)
        {
            XmlElement elem = _root[elemName];
            return new Size(int.Parse(elem.Attributes["Width"].Value, _numberFormatProvider),
                            int.Parse(elem.Attributes["Height"].Value, _numberFormatProvider));
        }
        
        /// <summary>
        /// Color.FromArgb throws ArgumentException if any component parses outside 0 to 255.
        /// </summary>
        public Color AsColor(string elemName)
        {
            XmlElement elem = _root[elemName];
            return Color.FromArgb(int.Parse(elem.Attributes["Alpha"].Value, _numberFormatProvider),
                                  int.Parse(elem.Attributes["Red"].Value, _numberFormatProvider),
                                  int.Parse(elem.Attributes["Green"].Value, _numberFormatProvider),
                                  int.Parse(elem.Attributes["Blue"].Value, _numberFormatProvider));
        }

        public Font AsFont(string elemName)
        {
            XmlElement elem = _root[elemName];
            string family = elem.Attributes["Family"].Value;
            float size = float.Parse(elem.Attributes["Size"].Value, _numberFormatProvider);

            // Compares each installed family name exactly and case-sensitively with the stored
            // name; a null First means no family matched.
            FontFamily fontFamily = FP.Find(FontFamily.Families, ff => ff.Name == family).First;
            if (fontFamily == null)
            {
                fontFamily = FontFamily.GenericSansSerif;

                Trace.WriteLine(String.Format("XmlRetriever.AsFont(): font family '{0}' is not found; used GenericSansSerif.",
                                              family));
            }

            // GetAttribute returns an empty string for a missing attribute, unlike
            // Attributes[...], which returns null, so an absent or empty GdiCharSet keeps the
            // default of 1.
            byte gdiCharSet = 1;
            string gdiCharSetString = elem.GetAttribute("GdiCharSet");
            if (!String.IsNullOrEmpty(gdiCharSetString))
                gdiCharSet = byte.Parse(gdiCharSetString, _numberFormatProvider);

            // All four style attributes are required; a missing one throws before the font is
            // built.
            bool bold = bool.Parse(elem.Attributes["Bold"].Value);
            bool italic = bool.Parse(elem.Attributes["Italic"].Value);
            bool underline = bool.Parse(elem.Attributes["Underline"].Value);
            bool strikeout = bool.Parse(elem.Attributes["Strikeout"].Value);

            // The style starts from whatever Tools.GetFirstAvailableFontStyle gives for the
            // family, and each requested flag is added only if the family supports it, so
            // Italic="true" on a family without italic still yields a non-italic font.
            FontStyle style = Tools.GetFirstAvailableFontStyle(fontFamily.Name);
            if (bold && fontFamily.IsStyleAvailable(FontStyle.Bold))
                style |= FontStyle.Bold;
            if (italic && fontFamily.IsStyleAvailable(FontStyle.Italic))
                style |= FontStyle.Italic;
            if (underline && fontFamily.IsStyleAvailable(FontStyle.Underline))
                style |= FontStyle.Underline;
            if (strikeout && fontFamily.IsStyleAvailable(FontStyle.Strikeout))
                style |= FontStyle.Strikeout;

            // The size is taken in points, and the font is created from the family name.
            return new Font(fontFamily.Name, size, style, GraphicsUnit.Point, gdiCharSet);
        }

        /// <summary>
        /// Expects the named child to hold "Element" children, each with a "String" text child and
        /// an "Attributes" child; the text and the deserialized attributes are appended in document
        /// order.
        /// </summary>
        public AttributedString<T> AsAttributedString<T>(string elemName, DeserializeDelegate<T> deserializer)
        {
            MutableAttributedString<T> temp = new MutableAttributedString<T>();
            // The walk starts at the first "Element" child and then follows every following
            // sibling whatever its name; the as cast yields null at a non-element node such as a
            // comment, which ends the loop early.
            for (XmlElement elem = _root[elemName]["Element"]; elem != null; elem = elem.NextSibling as XmlElement)
            {
                string text = elem["String"].InnerText;

                // Each Attributes element gets its own retriever that shares this one's provider
                // and version, so the deserializer reads with the same settings.
                T attributes = deserializer(new XmlRetriever(elem["Attributes"], this));
                temp.Append(text, attributes);
            }

            return new AttributedString<T>(temp);
        }
        
        /// <summary>
        /// Callback that turns a retriever positioned on an Attributes element into one attribute
        /// value.
        /// </summary>
        public delegate T DeserializeDelegate<T>(XmlRetriever xmlRetriever);
        
        /// <summary>
        /// The element text is decoded from Base64 into an image; the as cast returns null when the
        /// decoded image is not a Bitmap.
        /// </summary>
        public Bitmap AsBitmap(string elemName)
        {
            return Image.FromStream(new MemoryStream(Convert.FromBase64String(_root[elemName].InnerText))) as Bitmap;
        }

        #endregion Basic methods

    }
}
