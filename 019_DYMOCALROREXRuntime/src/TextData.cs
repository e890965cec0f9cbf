using System.Xml;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Text of an object as plain text or as styled text. Built from plain text it has no styled
    /// form, so the receiving object applies its own style.
    /// </summary>
    public class TextData : IText
    {
        private readonly string _text;
        private StyledText _styledText;

        public TextData(string text)
        {
            _text = text ?? string.Empty;
        }

        public TextData(StyledText styledText)
        {
            _styledText = styledText;
            _text = styledText == null ? string.Empty : styledText.String;
        }

        public string Text
        {
            get { return _text; }
        }

        public StyledText StyledText
        {
            get { return _styledText; }
            set { _styledText = value; }
        }

        private const string RootTag = "TextData";
        private const string TextTag = "Text";

        /// <summary>
        /// Writes &lt;TextData&gt; holding the styled text when there is one, else the plain text.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(RootTag);
            if (_styledText != null)
            {
                writer.WriteStartElement(StyledText.RootElementTag);
                _styledText.WriteXml(writer);
                writer.WriteEndElement();
            }
            else
            {
                // Kept as written: a mapping's separator is often a lone space.
                writer.WriteStartElement(TextTag);
                writer.WriteAttributeString("xml", "space", "", "preserve");
                writer.WriteString(_text);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Equal when the plain text and the styled form are equal (data mapping items compare their text this way).
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as TextData;
            return other != null && _text == other._text && Equals(_styledText, other._styledText);
        }

        public override int GetHashCode()
        {
            return _text.GetHashCode();
        }

        public static TextData ItemFromXml(XmlReader reader)
        {
            reader.ReadStartElement(RootTag);
            var result = reader.IsStartElement(StyledText.RootElementTag)
                ? new TextData(StyledText.ItemFromXml(reader))
                : new TextData(reader.ReadElementString(TextTag));
            reader.ReadEndElement();
            return result;
        }
    }

    /// <summary>
    /// Plain text with an optional styled form, as read from a data record.
    /// </summary>
    public class SimpleText : IText
    {
        private readonly string _text;
        private readonly StyledText _styledText;

        public SimpleText(string text, StyledText styledText)
        {
            _text = text ?? string.Empty;
            _styledText = styledText;
        }

        public string Text
        {
            get { return _text; }
        }

        public StyledText StyledText
        {
            get { return _styledText; }
        }
    }
}
