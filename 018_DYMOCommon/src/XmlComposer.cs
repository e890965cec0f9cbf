/*
 * Appends child elements under one fixed XmlElement root, turning strings, numbers, booleans,
 * drawing types, bitmaps and attributed strings into XML. The root's owner document creates every
 * element in the composer's namespace, and numbers are formatted with the composer's format
 * provider. Strings, numbers, booleans and bitmaps become element text. Rectangles, sizes, points,
 * fonts and colors become empty elements whose attributes are set through the key-value overload
 * of Add. Nested content is written by a second composer on an inner element that shares the
 * namespace and provider, which is how attributed-string attributes reach a caller-supplied
 * serializer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

namespace DYMO.Common
{
    public class XmlComposer
    {
        public string NamespaceURI { [NoCoverage] get { return _namespaceURI; } }
        public XmlElement Root { [NoCoverage] get { return _root; } }
        public IFormatProvider NumberFormatProvider { [NoCoverage] get { return _numberFormatProvider; } }

        /// <summary>
        /// Every element that Add creates is appended here, and this element's OwnerDocument
        /// creates them, so the root must belong to a document.
        /// </summary>
        private readonly XmlElement _root;
        /// <summary>
        /// Formats float, int and byte values. Bool values ignore it and render as True or False.
        /// </summary>
        private readonly IFormatProvider _numberFormatProvider;
        private readonly String _namespaceURI = "";

        /// <summary>
        /// Builds a top-level composer; the namespace and provider given here are copied into every
        /// child composer made from this one.
        /// </summary>
        public XmlComposer(string namespaceURI, XmlElement root, IFormatProvider numberFormatProvider)
        {
            _namespaceURI = namespaceURI;
            _root = root;
            _numberFormatProvider = numberFormatProvider;
        }

        /// <summary>
        /// Builds a child composer that writes under a different root but reuses the parent's
        /// namespace and number format, so nested output is formatted the same way.
        /// </summary>
        public XmlComposer(XmlElement root, XmlComposer xmlComposer)
        {
            _namespaceURI = xmlComposer._namespaceURI;
            _root = root;
            _numberFormatProvider = xmlComposer._numberFormatProvider;
        }

        /// <summary>
        /// Creates an empty element with no text; the text and numeric overloads differ only in
        /// also setting InnerText.
        /// </summary>
        public XmlElement Add(string elemName)
        {
            XmlElement result = _root.OwnerDocument.CreateElement(elemName, _namespaceURI);
            _root.AppendChild(result);
            return result;
        }

        public XmlElement Add(string elemName, string text)
        {
            return AppendChild(_root, elemName, text);
        }

        /// <summary>
        /// The text comes from the provider, so with a provider whose decimal separator is a
        /// period, 2.5f is written as 2.5.
        /// </summary>
        public XmlElement Add(string elemName, float value)
        {
            return AppendChild(_root, elemName, value.ToString(_numberFormatProvider));
        }

        public XmlElement Add(string elemName, int value)
        {
            return AppendChild(_root, elemName, value.ToString(_numberFormatProvider));
        }

        public XmlElement Add(string elemName, bool value)
        {
            // bool.ToString yields True or False, capitalized, independent of the format provider.
            return AppendChild(_root, elemName, value.ToString());
        }

        /// <summary>
        /// Shared by the text overloads and the attributed-string writer; parent may be any node of
        /// the same document, not only the root.
        /// </summary>
        private XmlElement AppendChild(XmlNode parent, string elemName, string value)
        {
            var child = parent.OwnerDocument.CreateElement(elemName, _namespaceURI);
            child.InnerText = value;
            parent.AppendChild(child);
            return child;
        }

        private XmlElement AppendChild(XmlNode parent, string elemName)
        {
            var child = parent.OwnerDocument.CreateElement(elemName, _namespaceURI);
            parent.AppendChild(child);
            return child;
        }

        /// <summary>
        /// Writes the four values as X, Y, Width and Height attributes in the general 'g' format;
        /// Rectangle(10, 20, 30, 40) gives an element with X='10' Y='20' Width='30' Height='40'.
        /// </summary>
        private XmlElement AddRect<T>(string elemName, T left, T top, T width, T height) where T : IFormattable
        {
            return this.Add(elemName, new KeyValuePair<string, string>[] { 
                new KeyValuePair<string, string>(Attrs.X, left.ToString("g", _numberFormatProvider)),
                 new KeyValuePair<string, string>(Attrs.Y, top.ToString("g", _numberFormatProvider)),
                 new KeyValuePair<string, string>(Attrs.Width, width.ToString("g", _numberFormatProvider)),
                 new KeyValuePair<string, string>(Attrs.Height, height.ToString("g", _numberFormatProvider)) });

        }
        /// <summary>
        /// Follows the same scheme as AddRect, with only Width and Height attributes.
        /// </summary>
        private XmlElement AddSize<T>(string elemName, T width, T height) where T : IFormattable
        {
            return this.Add(elemName, new KeyValuePair<string, string>[] {
               new KeyValuePair<string, string>(Attrs.Width, width.ToString("g", _numberFormatProvider)),
                 new KeyValuePair<string, string>(Attrs.Height, height.ToString("g", _numberFormatProvider)) });

        }
        /// <summary>
        /// Follows the same scheme with only X and Y attributes; the IFormattable constraint lets
        /// int and float coordinates share one path.
        /// </summary>
        private XmlElement AddPoint<T>(string elemName, T x, T y) where T : IFormattable
        {
            return this.Add(elemName, new KeyValuePair<string, string>[] { 
                new KeyValuePair<string, string>(Attrs.X, x.ToString("g", _numberFormatProvider)),
                 new KeyValuePair<string, string>(Attrs.Y, y.ToString("g", _numberFormatProvider)) });
        }

        public XmlElement Add(string elemName, RectangleF value)
        {
            // For a rectangle, Left and Top equal X and Y, so they fill the X and Y attributes.
            return this.AddRect(elemName, value.Left, value.Top, value.Width, value.Height);
        }

        public XmlElement Add(string elemName, Rectangle value)
        {
            return this.AddRect(elemName, value.Left, value.Top, value.Width, value.Height);
        }

        public XmlElement Add(string elemName, SizeF value)
        {
            return AddSize(elemName, value.Width, value.Height);
        }

        public XmlElement Add(string elemName, Size value)
        {
            return AddSize(elemName, value.Width, value.Height);
        }

        public XmlElement Add(string elemName, PointF value)
        {
            return AddPoint(elemName, value.X, value.Y);
        }

        public XmlElement Add(string elemName, Point value)
        {
            return AddPoint(elemName, value.X, value.Y);
        }

        /// <summary>
        /// Records the family name, size in points, GDI character set and four style flags as
        /// attributes; the flags are written as True or False.
        /// </summary>
        public XmlElement Add(string elemName, Font value)
        {
            return Add(elemName, new KeyValuePair<string, string>[] {
                new KeyValuePair<string, string>(Attrs.Family, value.FontFamily.Name),
                new KeyValuePair<string, string>(Attrs.Size, value.SizeInPoints.ToString(_numberFormatProvider)),
                new KeyValuePair<string, string>(Attrs.GdiCharSet, value.GdiCharSet.ToString(_numberFormatProvider)),
                new KeyValuePair<string, string>(Attrs.Bold, value.Bold.ToString()),
                new KeyValuePair<string, string>(Attrs.Italic, value.Italic.ToString()),
                new KeyValuePair<string, string>(Attrs.Underline, value.Underline.ToString()),
                new KeyValuePair<string, string>(Attrs.Strikeout, value.Strikeout.ToString())} );
        }

        /// <summary>
        /// Each channel is a byte from 0 to 255 written as a decimal attribute; opaque red gives
        /// Alpha 255, Red 255, Green 0, Blue 0.
        /// </summary>
        public XmlElement Add(string elemName, Color value)
        {
            return Add(elemName, new KeyValuePair<string, string>[] {
                new KeyValuePair<string, string>(Attrs.Alpha, value.A.ToString(_numberFormatProvider)),
                new KeyValuePair<string, string>(Attrs.Red, value.R.ToString(_numberFormatProvider)),
                new KeyValuePair<string, string>(Attrs.Green, value.G.ToString(_numberFormatProvider)),
                new KeyValuePair<string, string>(Attrs.Blue, value.B.ToString(_numberFormatProvider)) });
        }

        /// <summary>
        /// Callback that writes one run's attributes through a composer rooted at that run's
        /// Attributes element.
        /// </summary>
        public delegate void SerializeDelegate<T>(T obj, XmlComposer xmlComposer);
        /// <summary>
        /// For each run, writes an Element child holding a String element with the run's text and
        /// an Attributes element. A fresh child composer per run makes the serializer's Add calls
        /// land inside that run's own Attributes element.
        /// </summary>
        public XmlElement Add<T>(string elemName, IAttributedString<T> attributedString, SerializeDelegate<T> serializer)
        {
            XmlElement result = AppendChild(_root, elemName);
            foreach (AttributedStringElement<T> stringElement in attributedString)
            {
                XmlElement stringElementElem = AppendChild(result, Tags.Element);
                AppendChild(stringElementElem, Tags.String, stringElement.String);
                XmlElement stringElementAttrs = AppendChild(stringElementElem, Tags.Attributes);
                serializer(stringElement.Attributes, new XmlComposer(stringElementAttrs, this));
            }
            return result;
        }

        public XmlElement Add(string elemName, Bitmap value)
        {
            MemoryStream ms = new MemoryStream();
            // Encodes the bitmap as PNG in memory, then stores the bytes as Base64 element text.
            value.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            // GetBuffer can return more bytes than the PNG holds, so only the written length is
            // encoded.
            return AppendChild(_root, elemName, Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length));
        }

        /// <summary>
        /// Attributes are set in enumeration order, and SetAttribute replaces an existing one, so a
        /// repeated key keeps its last value. A null sequence yields an element without attributes.
        /// </summary>
        public XmlElement Add(string elemName, IEnumerable<KeyValuePair<string, string>> attributes)
        {
            XmlElement result = _root.OwnerDocument.CreateElement(elemName, _namespaceURI);
            if (attributes != null)
            {
                foreach (var attribute in attributes)
                {
                    result.SetAttribute(attribute.Key, attribute.Value);
                }
            }
            _root.AppendChild(result);
            return result;
        }

        public XmlElement Add(string elemName, IDictionary<string, string> attributes)
        {
            // The cast binds the call to the IEnumerable overload; without it the call would
            // resolve to this method and recurse forever. A null dictionary casts to null and
            // gives an element without attributes.
            return Add(elemName, attributes as IEnumerable<KeyValuePair<string, string>>);
        }

        /// <summary>
        /// Attribute names shared by the rectangle, size, point, font and color writers.
        /// </summary>
        internal static class Attrs
        {
            internal const String X = "X";
            internal const String Y = "Y";
            internal const String Width = "Width";
            internal const String Height = "Height";
            internal const String Rx = "Rx";
            internal const String Ry = "Ry";
            internal const String Red = "Red";
            internal const String Green = "Green";
            internal const String Blue = "Blue";
            internal const String Alpha = "Alpha";
            internal const String Family = "Family";
            internal const String Size = "Size";
            internal const String Bold = "Bold";
            internal const String Italic = "Italic";
            internal const String Underline = "Underline";
            internal const String Strikeout = "Strikeout";
            internal const String GdiCharSet = "GdiCharSet";
        }

        /// <summary>
        /// Element names used by the attributed-string writer.
        /// </summary>
        internal static class Tags
        {
            internal const String Element = "Element";
            internal const String String = "String";
            internal const String Attributes = "Attributes";
        }
    }
}
