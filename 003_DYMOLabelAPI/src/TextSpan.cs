/*
 * A run of text with one font and a fit mode that reports each change through TextSpanChanged.
 * Text, FitMode and FontInformation raise the event only when their value actually changes, and
 * font edits are forwarded from the span's own FontInfo copy. XML output holds the text and font
 * but not the fit mode, and reading must follow the same element order as writing. Clone builds a
 * new span with a cloned font.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;
using System;


namespace DYMO.LabelAPI
{
    public class TextSpan : IDYMOXMLSerializable, IDYMOCloneable
    {
        #region Members

        private ETextFitMode _fitMode;
        private string _text;
        private FontInfo _fontInfo;

        #endregion

        #region Events

        public event EventHandler<TextSpanChangedEventArgs> TextSpanChanged;

        #endregion

        #region Constructor
        /// <summary>
        /// A call with no arguments binds to the parameterless constructor below, not to this one,
        /// so only an explicit fit mode reaches here; nothing has subscribed yet, so any change
        /// event raised goes nowhere.
        /// </summary>
        public TextSpan(ETextFitMode fitMode = ETextFitMode.None)
        {
            FitMode = fitMode;
        }

        public TextSpan(string text, FontInfo fontinfo, ETextFitMode fitMode = ETextFitMode.None)
            : this(fitMode)
        {

            Text = text;
            FontInformation = fontinfo;

        }

        public TextSpan(string text, string fontName, float fontSize, IDYMOBrush brush, ETextFitMode fitMode = ETextFitMode.None)
            : this(fitMode)
        {
            Text = text;
            FontInfo font = new FontInfo(fontName, fontSize, brush);
            FontInformation = font;
        }

        /// <summary>
        /// This constructor leaves the font null and the fit mode at its default, so
        /// FontInformation must be assigned before Equals, Serialize or Clone use it.
        /// </summary>
        public TextSpan()
        {
        }

        #endregion

        #region Properties
        public ETextFitMode FitMode
        {
            get { return _fitMode; }
            set
            {
                // Only a real change is stored and reported, and a fit mode change is reported
                // with the FontSize change kind.
                if (!_fitMode.Equals(value))
                {
                    _fitMode = value;
                    this.OnTextChanged(ETextSpanChange.FontSize);
                }
            }
        }

        public string Text
        {
            get
            {
                // A null text is replaced with an empty string on first read, so readers never see
                // null.
                if (_text == null)
                {
                    _text = "";
                }

                return _text;
            }
            set
            {
                // While nothing is stored, any assignment goes through, null included, and raises
                // a Text change.
                if (_text == null || !_text.Equals(value))
                {
                    string text = value;
                    if (!string.IsNullOrEmpty(text))
                    {
                        // Carriage returns are dropped so that "a\r\nb" is stored as "a\nb", and
                        // line breaks are kept only as newlines.
                        text = text.Replace("\r", string.Empty);
                    }
                    _text = text;
                    this.OnTextChanged(ETextSpanChange.Text);
                }
            }
        }

        public FontInfo FontInformation
        {
            get
            {
                return _fontInfo;
            }
            set
            {
                // The first assignment copies the given font into a private FontInfo and
                // subscribes to it, so later edits to that copy surface as TextSpanChanged but
                // edits to the caller's object do not; the value must not be null here.
                if (_fontInfo == null)
                {
                    this._fontInfo = new FontInfo(value.FontName, value.FontSize, value.FontBrush, value.IsBold, value.IsItalic, value.IsUnderline);
                    this._fontInfo.FontInfoChanged += (o, args) => this.OnTextChanged(args.Change);
                }
                else
                {
                    // Later assignments copy into the existing instance, keeping the subscription
                    // made above instead of replacing the object.
                    if (!_fontInfo.Equals(value))
                    {
                        _fontInfo.SetFontInfo(value);
                    }
                }
            }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Compares the given object to the current instance using text, font and fit mode
        /// </summary>
        /// <param name="obj">object to be compared to this instance</param>
        /// <returns>True if the object equals this instance, otherwise returns false</returns>
        public override bool Equals(object obj)
        {
            TextSpan objReference = obj as TextSpan;
            if (objReference == null)
            {
                return false;
            }
            else
            {
                if (Text.Equals(objReference.Text)
                    && FontInformation.Equals(objReference.FontInformation)
                    && FitMode.Equals(objReference.FitMode))
                {
                    // the objects are equal
                    return true;
                }
                else
                {
                    // the objects are not equal
                    return false;
                }
            }
        }

        /// <summary>
        /// Calculates the hash code using the base class calculation
        /// </summary>
        /// <returns>Hash code as an integer</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region IDYMOXMLSerializable Members
        public static string TEXTSPAN = "TextSpan";
        public static string TEXT = "Text";

        /// <summary>
        /// Writes a TextSpan element holding a Text element and then the font's own XML;
        /// Deserialize reads them back in the same order.
        /// </summary>
        public virtual void Serialize(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(TEXTSPAN);
            this.WriteProperties(writer);
            writer.WriteEndElement();
        }

        public virtual void Deserialize(System.Xml.XmlReader reader)
        {
            reader.ReadStartElement(TEXTSPAN);
            this.ReadProperties(reader);
            reader.ReadEndElement();

        }

        protected virtual void WriteProperties(System.Xml.XmlWriter writer)
        {
            // xml:space keeps a span of only spaces when a reader ignores whitespace.
            writer.WriteStartElement(TEXT);
            writer.WriteAttributeString("xml", "space", null, "preserve");
            writer.WriteString(Text);
            writer.WriteEndElement();
            this.FontInformation.Serialize(writer);
        }

        protected virtual void ReadProperties(System.Xml.XmlReader reader)
        {
            // The temporary FontInfo is copied by the setter, and Deserialize then fills the
            // span's stored copy returned by the getter, so the read font reaches the instance
            // that forwards change events.
            this.Text = reader.ReadElementContentAsString(TEXT, "");
            this.FontInformation = new FontInfo();
            this.FontInformation.Deserialize(reader);
        }
        #endregion

        #region IDYMOCloneable Members

        public virtual object Clone()
        {
            // The font is cloned here and copied again by the constructor's setter, so the clone
            // shares no FontInfo with this span.
            TextSpan ts = new TextSpan(this.Text, (FontInfo)this.FontInformation.Clone(), this.FitMode);
            return ts;
        }

        #endregion

        #region Events
        protected virtual void OnTextChanged(ETextSpanChange change)
        {
            if (TextSpanChanged != null)
            {
                TextSpanChanged(this, new TextSpanChangedEventArgs(change));
            }
        }
        #endregion
    }
}
