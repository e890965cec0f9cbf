/*
 * Writes values into an XmlDocument as children of one root element, all in the same namespace.
 * Scalars become elements with text content, and numbers use the stored format provider.
 * Structured values such as Rect, Size, Point, Color, FontInfo and Thickness become empty elements
 * whose parts are attributes. For nested content, a child element is created and wrapped in a new
 * XmlComposer that shares the namespace and provider, which is what the attributed-string overload
 * does for each run. Bitmaps are stored as Base64 PNG text, and XmlRetriever reads each of these
 * shapes back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using DYMO.Common;

using System.Xml;

namespace DYMO.CALROREX.Runtime
{
    public class XmlComposer
    {
        /// <summary>
        /// Callback that writes one T through a composer rooted at the element where that value
        /// belongs.
        /// </summary>
        public delegate void SerializeDelegate<in T>(T obj, XmlComposer xmlComposer);

        private readonly string     _namespaceURI = "";
        /// <summary>
        /// Public Add overloads append here, and new elements are created through its
        /// OwnerDocument, so the root must belong to a document.
        /// </summary>
        private readonly XmlElement _root;
        /// <summary>
        /// Formats floats, doubles, ints and the parts of structured values. Bools use plain
        /// ToString and do not go through it.
        /// </summary>
        private readonly IFormatProvider _numberFormatProvider;

        public string NamespaceURI
        {
            [NoCoverageAttribute]
            get { return _namespaceURI; }
        }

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

        /// <summary>
        /// Top-level composer. Its provider should match the one XmlRetriever parses with: if the
        /// writer uses a comma decimal separator, 1.5 is written as 1,5, and a point-based reader
        /// will misread it.
        /// </summary>
        public XmlComposer(string namespaceURI, XmlElement root, IFormatProvider numberFormatProvider)
        {
            _namespaceURI       = namespaceURI;
            _root               = root;
            _numberFormatProvider = numberFormatProvider;
        }

        /// <summary>
        /// Child composer: writes under the given root but copies the parent's namespace and
        /// provider, so nested content is formatted like the rest of the document.
        /// </summary>
        public XmlComposer(XmlElement root, XmlComposer xmlComposer)
        {
            _namespaceURI = xmlComposer._namespaceURI;
            _root = root;
            _numberFormatProvider = xmlComposer._numberFormatProvider;
        }

        /// <summary>
        /// Appends an empty element and returns it, so the caller can add attributes to it or wrap
        /// it in a child composer.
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
        /// Float, double and int values are written with the provider's default format as the
        /// element's text.
        /// </summary>
        public XmlElement Add(string elemName, float value)
        {
            return AppendChild(_root, elemName, value.ToString(_numberFormatProvider));
        }

        public XmlElement Add(string elemName, double value)
        {
            return AppendChild(_root, elemName, value.ToString(_numberFormatProvider));
        }

        public XmlElement Add(string elemName, int value)
        {
            return AppendChild(_root, elemName, value.ToString(_numberFormatProvider));
        }

        /// <summary>
        /// Writes True or False; bool.Parse on the reading side accepts either, independent of
        /// culture.
        /// </summary>
        public XmlElement Add(string elemName, bool value)
        {
            return AppendChild(_root, elemName, value.ToString());
        }

        /// <summary>
        /// Both AppendChild helpers create the element in the composer's namespace but can append
        /// to any parent. This lets the attributed-string overload build nested elements without
        /// first making a new composer.
        /// </summary>
        private XmlElement AppendChild(XmlNode parent, string elemName, string value)
        {
            XmlElement result = parent.OwnerDocument.CreateElement(elemName, _namespaceURI);

            result.InnerText = value;
            parent.AppendChild(result);
            return result;
        }

        private XmlElement AppendChild(XmlNode parent, string elemName)
        {
            XmlElement result = parent.OwnerDocument.CreateElement(elemName, _namespaceURI);
            parent.AppendChild(result);
            return result;
        }

        /// <summary>
        /// Writes X, Y, Width and Height attributes in general format. For example, with a
        /// point-decimal provider, a Rect at (1.5, 2) sized 10 by 20 becomes X="1.5" Y="2"
        /// Width="10" Height="20".
        /// </summary>
        private XmlElement AddRect<T>(string elemName, T x, T y, T width, T height) where T : IFormattable
        {
            return Add(elemName, new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("X", x.ToString("g", _numberFormatProvider)),
                    new KeyValuePair<string, string>("Y", y.ToString("g", _numberFormatProvider)),
                    new KeyValuePair<string, string>("Width", width.ToString("g", _numberFormatProvider)),
                    new KeyValuePair<string, string>("Height", height.ToString("g", _numberFormatProvider)),
                });
        }

        private XmlElement AddSize<T>(string elemName, T width, T height) where T : IFormattable
        {
            return Add(elemName, new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("Width", width.ToString("g", _numberFormatProvider)),
                    new KeyValuePair<string, string>("Height", height.ToString("g", _numberFormatProvider)),
                });
        }

        private XmlElement AddPoint<T>(string elemName, T x, T y) where T : IFormattable
        {
            return Add(elemName, new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("X", x.ToString("g", _numberFormatProvider)),
                    new KeyValuePair<string, string>("Y", y.ToString("g", _numberFormatProvider))
                });
        }

        /// <summary>
        /// Rect, Size and Point pass their double parts to the generic attribute helpers.
        /// </summary>
        public XmlElement Add(string elemName, Rect value)
        {
            return AddRect(elemName, value.X, value.Y, value.Width, value.Height);
        }

        public XmlElement Add(string elemName, System.Windows.Size value)
        {
            return AddSize(elemName, value.Width, value.Height);
        }

        public XmlElement Add(string elemName, Point value)
        {
            return AddPoint(elemName, value.X, value.Y);
        }

        /// <summary>
        /// Writes one element with Family and Size attributes plus four style flags. Size is
        /// formatted with the provider; the flags use plain ToString. XmlRetriever.AsFontInfo
        /// rebuilds the style mask from these flags.
        /// </summary>
        public XmlElement Add(string elemName, FontInfo value)
        {
            return Add(elemName, new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("Family", value.Name),
                    new KeyValuePair<string, string>("Size", value.SizeInPoints.ToString(_numberFormatProvider)),
                    new KeyValuePair<string, string>("Bold", value.IsBold.ToString()),
                    new KeyValuePair<string, string>("Italic", value.IsItalic.ToString()),
                    new KeyValuePair<string, string>("Underline", value.IsUnderline.ToString()),
                    new KeyValuePair<string, string>("Strikeout", value.IsStrikeout.ToString()),
                });
        }

        /// <summary>
        /// Each channel is a byte from 0 to 255, written as a decimal attribute.
        /// </summary>
        public XmlElement Add(string elemName, Color value)
        {
            return Add(elemName, new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("Alpha", value.A.ToString(_numberFormatProvider)),
                    new KeyValuePair<string, string>("Red", value.R.ToString(_numberFormatProvider)),
                    new KeyValuePair<string, string>("Green", value.G.ToString(_numberFormatProvider)),
                    new KeyValuePair<string, string>("Blue", value.B.ToString(_numberFormatProvider)),
                });
        }

        /// <summary>
        /// Uses the same general format as the rect, size and point helpers.
        /// </summary>
        private string Number2Str<T>(T value) where T : IFormattable
        {
            return value.ToString("g", _numberFormatProvider);
        }

        /// <summary>
        /// Attributes are set in whatever order the dictionary enumerates them. Their order in XML
        /// does not affect how XmlRetriever reads them.
        /// </summary>
        public XmlElement Add(string elemName, Thickness thickness)
        {
            return Add(elemName, new Dictionary<string, string>
                {
                    {"Left", Number2Str(thickness.Left)},
                    {"Top", Number2Str(thickness.Top)},
                    {"Right", Number2Str(thickness.Right)},
                    {"Bottom", Number2Str(thickness.Bottom)},
                });
        }

        /// <summary>
        /// XmlRetriever.AsAttributedString looks up these same element names, so a change on either
        /// side stops attributed strings from reading back.
        /// </summary>
        internal static class Tags
        {
            internal const string Element       = "Element";
            internal const string String        = "String";
            internal const string Attributes    = "Attributes";
        }

        /// <summary>
        /// Attribute names, matching the string literals used by the writers above and by
        /// XmlRetriever.
        /// </summary>
        internal static class Attrs
        {
            internal const string X             = "X";
            internal const string Y             = "Y";
            internal const string Width         = "Width";
            internal const string Height        = "Height";
            internal const string Rx            = "Rx";
            internal const string Ry            = "Ry";
            internal const string Red           = "Red";
            internal const string Green         = "Green";
            internal const string Blue          = "Blue";
            internal const string Alpha         = "Alpha";
            internal const string Family        = "Family";
            internal const string Size          = "Size";
            internal const string Bold          = "Bold";
            internal const string Italic        = "Italic";
            internal const string Underline     = "Underline";
            internal const string Strikeout     = "Strikeout";
            internal const string Left          = "Left";
            internal const string Top           = "Top";
            internal const string Right         = "Right";
            internal const string Bottom        = "Bottom";
        }

        /// <summary>
        /// Writes elemName containing one Element per run. Each Element holds a String child with
        /// the run's text and an Attributes child, and the serializer fills Attributes through a
        /// child composer rooted there. An attributed string with no runs produces an empty
        /// elemName element.
        /// </summary>
        public XmlElement Add<T>(string elemName, IAttributedString<T> attributedString, SerializeDelegate<T> serializer)
        {
            XmlElement result = AppendChild(_root, elemName);

            foreach (AttributedStringElement<T> attributedStringElement in attributedString)
            {
                XmlElement el = AppendChild(result, Tags.Element);
                AppendChild(el, Tags.String, attributedStringElement.String);
                XmlElement attributesElement = AppendChild(el, Tags.Attributes);

                serializer(attributedStringElement.Attributes, new XmlComposer(attributesElement, this));
            }

            return result;
        }

        /// <summary>
        /// Encodes the bitmap as a single-frame PNG and stores its bytes as Base64 text in the
        /// element.
        /// </summary>
        public XmlElement Add(string elemName, BitmapSource value)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(value));

            var stream = new MemoryStream();
            encoder.Save(stream);

            return AppendChild(_root, elemName, Convert.ToBase64String(stream.ToArray()));
        }

        /// <summary>
        /// Core writer for structured values: creates the element, sets each pair as an attribute,
        /// then appends it. A null sequence gives an element with no attributes. A repeated key
        /// keeps its last value, because SetAttribute overwrites an existing attribute.
        /// </summary>
        public XmlElement Add(string elemName, IEnumerable<KeyValuePair<string, string>> attributes)
        {
            XmlElement result = _root.OwnerDocument.CreateElement(elemName, _namespaceURI);

            if (attributes != null)
            {
                foreach (KeyValuePair<string, string> pair in attributes)
                {
                    result.SetAttribute(pair.Key, pair.Value);
                }
            }

            _root.AppendChild(result);
            return result;
        }

        /// <summary>
        /// The cast selects the IEnumerable overload. Without it, the call would resolve back to
        /// this method and recurse without end.
        /// </summary>
        public XmlElement Add(string elemName, IDictionary<string, string> attributes)
        {
            return Add(elemName, (IEnumerable<KeyValuePair<string, string>>)attributes);
        }
    }
}
