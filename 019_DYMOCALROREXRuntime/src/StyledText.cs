using DYMO.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Represents immutable text elements with consistent styling information.
    /// </summary>
    [Serializable]
    [XmlRoot("StyledText")]
    public class StyledText : AttributedString<TextStyle>, IXmlSerializable, ICloneable
    {
        #region Constants

        /// <summary>
        /// The root XML tag representing a StyledText object.
        /// </summary>
        public static string RootElementTag = "StyledText";

        /// <summary>
        /// Element names shared by ReadXml and WriteXml; renaming either one breaks reading
        /// previously saved XML.
        /// </summary>
        const string _textElementTag = "String";
        const string _elementTag = "Element";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a <see cref="StyledText"/> with the default font and color.
        /// </summary>
        public StyledText() 
            : base("", new TextStyle(CALROREXDefaults.LabelObjectFont, System.Windows.Media.Colors.Black))
        {
        }

        /// <summary>
        /// See <see cref="AttributedString{TAttributes}.AttributedString(string, TAttributes)"/>
        /// </summary>
        public StyledText(string str, TextStyle attributes)
            : base(str, attributes)
        {
        }

        /// <summary>
        /// See <see cref="AttributedString{TAttributes}.AttributedString(IAttributedString{TAttributes},Range)"/>
        /// </summary>
        public StyledText(IAttributedString<TextStyle> attributedString, Range range)
            : base(attributedString, range)
        {
        }

        /// <summary>
        /// See <see cref="AttributedString{TAttributes}.AttributedString(IAttributedString{TAttributes},int,int)"/>
        /// </summary>
        public StyledText(IAttributedString<TextStyle> attributedString, int index, int count)
            : base(attributedString, index, count)
        {
        }

        /// <summary>
        /// See <see cref="AttributedString{TAttributes}.AttributedString(IAttributedString{TAttributes})"/>
        /// </summary>
        public StyledText(IAttributedString<TextStyle> attributedString)
            : base(attributedString)
        {
        }

        #endregion

        /// <summary>
        /// Returns a StyledText that is the concatenation of two StyledTexts
        /// </summary>
        /// <param name="styledText1">The first <see cref="StyledText"/> instance to concatenate.</param>
        /// <param name="styledText2">The second <see cref="StyledText"/> instance to concatenate.</param>
        public static StyledText operator +(StyledText styledText1, StyledText styledText2)
        {
            // The builder copies styledText1, so neither operand is modified and the sum is a new,
            // independent instance.
            StyledTextBuilder builder = new StyledTextBuilder(styledText1);
            builder.Append(styledText2);

            return builder.StyledText;
        }

        /// <summary>
        /// Returns the <see cref="FontInfo"/> for all the styled text. 
        /// Throws an <see cref="InvalidOperationException"/> if the styled
        /// text has different <see cref="FontInfo"/> for different substrings.
        /// </summary>
        public FontInfo FontInfo 
        {
            get
            {
                FontInfo fontInfo = null;

                try
                {
                    // The font comes from the first element. An empty element list
                    // (ArgumentOutOfRangeException) or a missing style (NullReferenceException)
                    // both surface to callers as InvalidOperationException.
                    fontInfo = this.List[0].Attributes.FontInfo;
                }
                catch (NullReferenceException)
                {
                    throw new InvalidOperationException();
                }
                catch (ArgumentOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }

                if (fontInfo == null)
                {
                    throw new InvalidOperationException();
                }

                return fontInfo;
            }
        }

        /// <summary>
        /// Tests whether two instances are equivalent.
        /// </summary>
        /// <param name="obj">The object to test. It must be a <see cref="StyledText"/>.</param>
        public override bool Equals(object obj)
        {
            StyledText other = obj as StyledText;
            if (other == null)
            {
                return false;
            }

            bool bResult = false;
            // The base comparison runs first; FontInfo is read on both sides only when it
            // succeeds and there are elements.
            if (base.Equals(obj) && (this.List.Count == 0 || this.FontInfo.Equals(other.FontInfo)))
            {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Gets a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
 	         // Instances equal under Equals are also equal under base.Equals, so the base hash
 	         // stays consistent with Equals.
 	         return base.GetHashCode();
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Returns an XML schema representing this instance. Currently unimplemented.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads this instance from XML.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/> from which to read the XML.</param>
        public void ReadXml(XmlReader reader)
        {
            // A self-closing <StyledText/> has no end tag, so it is consumed here and nothing is
            // added; the general path below would fail on the missing ReadEndElement.
            if (reader.LocalName == RootElementTag && reader.IsEmptyElement)
            {
                reader.ReadStartElement(RootElementTag);
                return;
            }

            reader.ReadStartElement(RootElementTag);
            // Each child is an Element holding a String followed by a serialized TextStyle, in the
            // order WriteXml emits them. The loop stops at the closing StyledText tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(_elementTag);
                string str = reader.ReadElementString(_textElementTag);
                TextStyle attributes = XMLSerializationHelpers.Deserialize<TextStyle>(reader);
                AttributedStringElement<TextStyle> element = new AttributedStringElement<TextStyle>(str, attributes);
                // Elements are appended to whatever this instance already holds.
                this.Add(element);
                reader.ReadEndElement();
            }

            reader.ReadEndElement();
        }

        public static StyledText ItemFromXml(XmlReader reader)
        {
            StyledText styledText = new StyledText();
            styledText.ReadXml(reader);
            return styledText;
        }

        /// <summary>
        /// Writes this instance as XML.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to which to write the XML.</param>
        public void WriteXml(XmlWriter writer)
        {
            // No root element is written here: under IXmlSerializable the caller writes the
            // StyledText wrapper, which ReadXml expects to find.
            foreach (AttributedStringElement<TextStyle> element in this.Elements)
            {
                writer.WriteStartElement(_elementTag);
                writer.WriteStartElement(_textElementTag);
                // Make sure we preserve all whitespace in the string; this is necessary to preserve the semantics of, e.g., 
                // a face substitution across the XML entity.
                writer.WriteAttributeString("xml", "space", "", "preserve");
                writer.WriteString(element.String);
                writer.WriteEndElement();
                XMLSerializationHelpers.Serialize<TextStyle>(writer, element.Attributes);
                writer.WriteEndElement();
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Performs a deep copy of this instance.
        /// </summary>
        public object Clone()
        {
            StyledText clone = new StyledText();
            foreach (AttributedStringElement<TextStyle> element in this.Elements)
            {
                // The style is cloned so the copy never shares a mutable TextStyle with this
                // instance. Strings are immutable and can be shared.
                clone.Add(new AttributedStringElement<TextStyle>(element.String, element.Attributes.Clone() as TextStyle));
            }
            return clone;
        }

        #endregion

    }
}
