/*
 * Reads values from children of one root element, in the shapes XmlComposer writes: text content
 * for scalars, attributes for Rect, Size, Point, Thickness, Color and FontInfo, nested
 * Element/String/Attributes children for attributed strings, and Base64 PNG for bitmaps. Numbers
 * are parsed with the stored format provider, which must match the writer's. Overloads without a
 * default need the element to exist. Overloads with a default use it only when the element is
 * missing, and still parse any element that is present. Nested reads go through the second
 * constructor, which passes the provider and version number to a retriever rooted at the child.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using DYMO.Common;

using System.Xml;

namespace DYMO.CALROREX.Runtime
{
    public class XmlRetriever
    {
        /// <summary>
        /// Callback that builds one T from a retriever rooted at the element that holds its data.
        /// </summary>
        public delegate T DeserializeDelegate<out T>(XmlRetriever xmlRetriever);

        private readonly XmlElement                 _root;
        private readonly IFormatProvider            _numberFormatProvider;
        /// <summary>
        /// Passed on to every child retriever, so nested deserializers see the same VersionNumber
        /// as the top level.
        /// </summary>
        private readonly VersionNumber _versionNumber;

        public XmlElement Root
        {
            [NoCoverageAttribute]
            get { return _root; }
        }

        public IFormatProvider NumberFormatProvider
        {
            [NoCoverageAttribute]
            get { return _numberFormatProvider; }
        }

        public VersionNumber VersionNumber
        {
            [NoCoverageAttribute]
            get { return _versionNumber; }
        }

        public XmlRetriever(XmlElement root, IFormatProvider numberFormatProvider, VersionNumber versionNumber)
        {
            _root = root;
            _numberFormatProvider = numberFormatProvider;
            _versionNumber        = versionNumber;
        }

        /// <summary>
        /// Child retriever: rooted at a nested element but keeps the parent's provider and version
        /// number.
        /// </summary>
        public XmlRetriever(XmlElement root, XmlRetriever xmlRetriever)
        {
            _root = root;
            _numberFormatProvider = xmlRetriever._numberFormatProvider;
            _versionNumber = xmlRetriever._versionNumber;
        }

        /// <summary>
        /// Returns the first child that is an element, skipping text, whitespace and comment nodes,
        /// or null if there is none. It is static, so it works on any element, not only the root.
        /// </summary>
        public static XmlElement FirstChildElement(XmlElement root)
        {
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node is XmlElement)
                {
                    return (XmlElement) node;
                }
            }

            return null;
        }

        /// <summary>
        /// _root[elemName] returns the first child element with that name. If there is none, the
        /// lookup is null and reading InnerText throws NullReferenceException; this holds for every
        /// overload here that has no default.
        /// </summary>
        public string AsString(string elemName)
        {
            return _root[elemName].InnerText;
        }

        /// <summary>
        /// The default applies only when the element is missing; an empty element still yields an
        /// empty string.
        /// </summary>
        public string AsString(string elemName, string defaultValue)
        {
            XmlElement node = _root[elemName];
            return node != null ? node.InnerText : defaultValue;
        }

        /// <summary>
        /// bool.Parse accepts True or False in any case, which covers what XmlComposer writes; any
        /// other text throws FormatException.
        /// </summary>
        public bool AsBool(string elemName)
        {
            return bool.Parse(_root[elemName].InnerText);
        }

        public bool AsBool(string elemName, bool defaultValue)
        {
            XmlElement node = _root[elemName];
            return node != null ? bool.Parse(node.InnerText) : defaultValue;
        }

        /// <summary>
        /// Text-to-enum conversion is left to Tools.StringToEnum. The defaulted overload adds only
        /// the missing-element case.
        /// </summary>
        public T AsEnum<T>(string elemName)
        {
            return Tools.StringToEnum<T>(_root[elemName].InnerText);
        }

        public T AsEnum<T>(string elemName, T defaultValue) 
        {
            XmlElement node = _root[elemName];
            return node == null ? defaultValue : Tools.StringToEnum<T>(node.InnerText);
        }

        /// <summary>
        /// Parses with the stored provider. A provider whose decimal separator is a comma reads
        /// "2.5" differently from one that uses a point, so reader and writer must agree.
        /// </summary>
        public float AsFloat(string elemName)
        {
            return float.Parse(_root[elemName].InnerText, _numberFormatProvider);
        }

        public float AsFloat(string elemName, float defaultValue)
        {
            XmlElement node = _root[elemName];
            return node == null ? defaultValue : float.Parse(node.InnerText, _numberFormatProvider);
        }

        /// <summary>
        /// The element overloads take an element the caller has already found, for example while
        /// walking children directly.
        /// </summary>
        public float AsFloat(XmlElement elem)
        {
            return float.Parse(elem.InnerText, _numberFormatProvider);
        }
        
        public double AsDouble(string elemName)
        {
            return double.Parse(_root[elemName].InnerText, _numberFormatProvider);
        }

        public double AsDouble(string elemName, double defaultValue)
        {
            XmlElement node = _root[elemName];
            return node == null ? defaultValue : double.Parse(node.InnerText, _numberFormatProvider);
        }

        public double AsDouble(XmlElement elem)
        {
            return double.Parse(elem.InnerText, _numberFormatProvider);
        }

        public int AsInt(string elemName)
        {
            return int.Parse(_root[elemName].InnerText, _numberFormatProvider);
        }

        public int AsInt(string elemName, int defaultValue)
        {
            XmlElement node = _root[elemName];
            return node == null ? defaultValue : int.Parse(node.InnerText, _numberFormatProvider);
        }

        public Rect AsRect(string elemName)
        {
            return AsRect(_root[elemName]);
        }

        /// <summary>
        /// Each attribute is parsed as float and then widened to double, so a double written with
        /// more than about seven significant digits comes back rounded. A missing attribute makes
        /// Attributes[...] null and throws, and the Rect constructor rejects a negative Width or
        /// Height.
        /// </summary>
        public Rect AsRect(XmlElement elem)
        {
            return new Rect( 
                float.Parse(elem.Attributes["X"].Value,      _numberFormatProvider),
                float.Parse(elem.Attributes["Y"].Value,      _numberFormatProvider),
                float.Parse(elem.Attributes["Width"].Value,  _numberFormatProvider),
                float.Parse(elem.Attributes["Height"].Value, _numberFormatProvider));
        }

        public System.Windows.Size AsSize(string elemName)
        {
            return AsSize(_root[elemName]);
        }

        /// <summary>
        /// Like AsRect, this parses through float, and the Size constructor rejects negative
        /// values.
        /// </summary>
        public System.Windows.Size AsSize(XmlElement elem)
        {
            return new System.Windows.Size(
                float.Parse(elem.Attributes["Width"].Value,  _numberFormatProvider),
                float.Parse(elem.Attributes["Height"].Value, _numberFormatProvider));
        }

        public System.Windows.Size AsSize(string elemName, System.Windows.Size defaultValue)
        {
            XmlElement node = _root[elemName];
            return node == null ? defaultValue : AsSize(node);
        }

        public Point AsPoint(string elemName)
        {
            return AsPoint(_root[elemName]);
        }

        /// <summary>
        /// Hands the possibly null lookup to the element overload, which returns the default when
        /// it is null.
        /// </summary>
        public Point AsPoint(string elemName, Point defaultValue)
        {
            return AsPoint(_root[elemName], defaultValue);
        }

        public Point AsPoint(XmlElement elem)
        {
            return new Point(
                float.Parse(elem.Attributes["X"].Value,  _numberFormatProvider),
                float.Parse(elem.Attributes["Y"].Value, _numberFormatProvider));
        }

        public Point AsPoint(XmlElement elem, Point defaultValue)
        {
            return elem == null ? defaultValue : AsPoint(elem);
        }

        public Thickness AsThickness(string elemName)
        {
            return AsThickness(_root[elemName]);
        }

        public Thickness AsThickness(string elemName, Thickness defaultValue)
        {
            return _root[elemName] == null ? defaultValue : AsThickness(_root[elemName]);
        }

        /// <summary>
        /// Reads Left, Top, Right and Bottom attributes, parsed through float like the rect and
        /// size readers.
        /// </summary>
        public Thickness AsThickness(XmlElement elem)
        {
            return new Thickness(
                float.Parse(elem.Attributes["Left"].Value,  _numberFormatProvider),
                float.Parse(elem.Attributes["Top"].Value, _numberFormatProvider),
                float.Parse(elem.Attributes["Right"].Value,  _numberFormatProvider),
                float.Parse(elem.Attributes["Bottom"].Value, _numberFormatProvider));
        }

        public Color AsColor(string elemName, Color defaultValue)
        {
            XmlElement node = _root[elemName];
            return node != null ? AsColor(node) : defaultValue;
        }

        public Color AsColor(string elemName)
        {
            return AsColor(_root[elemName]);
        }

        /// <summary>
        /// byte.Parse throws OverflowException outside 0 to 255; XmlComposer writes each channel
        /// from a byte, so its output fits this range.
        /// </summary>
        public Color AsColor(XmlElement elem)
        {
            return Color.FromArgb(
                byte.Parse(elem.Attributes["Alpha"].Value, _numberFormatProvider),
                byte.Parse(elem.Attributes["Red"].Value, _numberFormatProvider),
                byte.Parse(elem.Attributes["Green"].Value, _numberFormatProvider),
                byte.Parse(elem.Attributes["Blue"].Value, _numberFormatProvider));
        }

        public FontInfo AsFontInfo(string elemName)
        {
            return AsFontInfo(_root[elemName]);
        }

        /// <summary>
        /// Rebuilds the style mask from four flags. For example, Bold=True and Underline=True give
        /// Bold | Underline, and all False leaves Style.None. The size is marked as points,
        /// matching XmlComposer, which writes SizeInPoints.
        /// </summary>
        public FontInfo AsFontInfo(XmlElement elem)
        {
            var family        = elem.Attributes["Family"].Value;
            var sizeInPoints  = float.Parse(elem.Attributes["Size"].Value, _numberFormatProvider);
            var isBold        = bool.Parse(elem.Attributes["Bold"].Value);
            var isItalic      = bool.Parse(elem.Attributes["Italic"].Value);
            var isUnderline   = bool.Parse(elem.Attributes["Underline"].Value);
            var isStrikeout   = bool.Parse(elem.Attributes["Strikeout"].Value);

            FontInfo.Style style = FontInfo.Style.None;
            if (isBold)
            {
                style |= FontInfo.Style.Bold;
            }
            if (isItalic)
            {
                style |= FontInfo.Style.Italic;
            }
            if (isUnderline)
            {
                style |= FontInfo.Style.Underline;
            }
            if (isStrikeout)
            {
                style |= FontInfo.Style.Strikeout;
            }

            return new FontInfo(family, sizeInPoints, style, isSizeInPoints: true);
        }

        /// <summary>
        /// Starts at the first Element child of elemName and walks its following siblings, skipping
        /// non-element nodes. Each sibling element's String text and Attributes child become one
        /// appended run, whatever that sibling is named. With no Element child the result is empty;
        /// a missing elemName throws.
        /// </summary>
        public AttributedString<T> AsAttributedString<T>(string elemName, DeserializeDelegate<T> deserializer)
        {
            var builder = new MutableAttributedString<T>();

            for (XmlNode childNode = _root[elemName][XmlComposer.Tags.Element]; childNode != null; childNode = childNode.NextSibling)
            {
                var element = childNode as XmlElement;
                if (element != null)
                {
                    string str = element[XmlComposer.Tags.String].InnerText;
                    T attrs = deserializer(new XmlRetriever(element[XmlComposer.Tags.Attributes], this));
                    builder.Append(NormilizeToWindowsLineSeparator(str), attrs);
                }
            }

            return new AttributedString<T>(builder);
        }

        /// <summary>
        /// Rejoins the lines from Tools.SeparateStringToLines with Environment.NewLine, so run text
        /// always uses the platform line separator.
        /// </summary>
        private static string NormilizeToWindowsLineSeparator(string str)
        {
            return Tools.JoinLines(Tools.SeparateStringToLines(str), Environment.NewLine);
        }

        /// <summary>
        /// Invalid Base64 throws FormatException. Freeze makes the image immutable, so other
        /// threads can use it.
        /// </summary>
        public BitmapSource AsBitmapSource(string elemName)
        {
            var stream = new MemoryStream(Convert.FromBase64String(_root[elemName].InnerText));

            var res = new BitmapImage();
            res.BeginInit();
            res.StreamSource = stream;
            res.EndInit();
            res.Freeze();

            return res;
        }
    }
}
