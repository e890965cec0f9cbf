/*
 * Holds the font of one text span and reports its changes. Each property setter compares the new
 * value with the stored one and raises FontInfoChanged only when they differ, naming the property
 * through ETextSpanChange. SetFontInfo and UpdateFontProperty copy values through those same
 * setters, so a copy raises one event for each value that really changes and none for equal ones.
 * Serialize writes a FontInfo element with a fixed child order: name, size, the three style flags,
 * then the brush. Deserialize reads the children back in exactly that order, so the two methods
 * must change together.
 */
using System;
using System.Globalization;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Font of a text span: family, size in points, style and brush. Every change raises FontInfoChanged.
    /// </summary>
    public class FontInfo : IDYMOXMLSerializable, IDYMOCloneable
    {
        /// <summary>
        /// Root element name; Serialize writes it and Deserialize requires it as the first start
        /// element.
        /// </summary>
        public const string FONTINFO = "FontInfo";

        /// <summary>
        /// Backing fields; only the constructor writes them directly, so building a FontInfo raises
        /// no FontInfoChanged.
        /// </summary>
        private string _fontName;
        private float _fontSize;
        private bool _isBold, _isItalic, _isUnderline;
        private IDYMOBrush _fontBrush;

        /// <summary>
        /// OnChanged raises this after the field is updated, so handlers read the new value from
        /// the sender.
        /// </summary>
        public event EventHandler<TextSpanChangedEventArgs> FontInfoChanged;

        /// <summary>
        /// Defaults: empty name, size 12, a new solid color brush, and no bold, italic or
        /// underline.
        /// </summary>
        public FontInfo() : this(string.Empty, 12, new DYMOSolidColorBrush())
        {
        }

        public FontInfo(string fontName, float fontSize, IDYMOBrush fontBrush)
            : this(fontName, fontSize, fontBrush, false, false, false)
        {
        }

        /// <summary>
        /// Assigns the fields directly, so there is no comparison and no event.
        /// </summary>
        public FontInfo(string fontName, float fontSize, IDYMOBrush fontBrush, bool isBold, bool isItalic, bool isUnderline)
        {
            _fontName = fontName;
            _fontSize = fontSize;
            _fontBrush = fontBrush;
            _isBold = isBold;
            _isItalic = isItalic;
            _isUnderline = isUnderline;
        }

        public string FontName { get => _fontName; set { if (_fontName != value) { _fontName = value; OnChanged(ETextSpanChange.FontName); } } }
        /// <summary>
        /// Exact float inequality: any difference counts as a change, for example 12 to 12.00001
        /// raises FontSize.
        /// </summary>
        public float FontSize { get => _fontSize; set { if (_fontSize != value) { _fontSize = value; OnChanged(ETextSpanChange.FontSize); } } }
        public bool IsBold { get => _isBold; set { if (_isBold != value) { _isBold = value; OnChanged(ETextSpanChange.IsBold); } } }
        public bool IsItalic { get => _isItalic; set { if (_isItalic != value) { _isItalic = value; OnChanged(ETextSpanChange.IsItalic); } } }
        public bool IsUnderline { get => _isUnderline; set { if (_isUnderline != value) { _isUnderline = value; OnChanged(ETextSpanChange.IsUnderline); } } }
        /// <summary>
        /// The static object.Equals returns true when both brushes are null and otherwise defers to
        /// the brush's own Equals, so a brush that compares equal raises no FontColor.
        /// </summary>
        public IDYMOBrush FontBrush { get => _fontBrush; set { if (!Equals(_fontBrush, value)) { _fontBrush = value; OnChanged(ETextSpanChange.FontColor); } } }

        /// <summary> Takes every value of the given font. </summary>
        public void SetFontInfo(FontInfo other)
        {
            // Each assignment passes through a setter, so events fire in this order, one for each
            // property that differs.
            FontName = other.FontName;
            FontSize = other.FontSize;
            FontBrush = other.FontBrush;
            IsBold = other.IsBold;
            IsItalic = other.IsItalic;
            IsUnderline = other.IsUnderline;
        }

        public void SetFontSize(float size)
        {
            FontSize = size;
        }

        /// <summary> Takes the one value named by change from the given font. </summary>
        public void UpdateFontProperty(FontInfo source, ETextSpanChange change)
        {
            // Kinds with no case here, such as Text, IsVertical and the alignments, leave the font
            // unchanged.
            switch (change)
            {
                case ETextSpanChange.FontName: FontName = source.FontName; break;
                case ETextSpanChange.FontSize: FontSize = source.FontSize; break;
                case ETextSpanChange.FontColor: FontBrush = source.FontBrush; break;
                case ETextSpanChange.IsBold: IsBold = source.IsBold; break;
                case ETextSpanChange.IsItalic: IsItalic = source.IsItalic; break;
                case ETextSpanChange.IsUnderline: IsUnderline = source.IsUnderline; break;
            }
        }

        private void OnChanged(ETextSpanChange change)
        {
            // Null-conditional invoke: when there are no subscribers, nothing is called.
            FontInfoChanged?.Invoke(this, new TextSpanChangedEventArgs(change));
        }

        public override bool Equals(object obj)
        {
            // Compares all six values; the brush uses object.Equals, which treats two nulls as
            // equal.
            return obj is FontInfo f && f.FontName == FontName && f.FontSize == FontSize && f.IsBold == IsBold
                && f.IsItalic == IsItalic && f.IsUnderline == IsUnderline && Equals(f.FontBrush, FontBrush);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public object Clone()
        {
            // Copies the values but shares the same brush reference; the new instance has no event
            // subscribers.
            return new FontInfo(FontName, FontSize, FontBrush, IsBold, IsItalic, IsUnderline);
        }

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(FONTINFO);
            writer.WriteElementString("FontName", FontName);
            // Invariant culture writes 10.5 as "10.5" on any locale, which matches the invariant
            // parse in Deserialize.
            writer.WriteElementString("FontSize", FontSize.ToString(CultureInfo.InvariantCulture));
            // bool.ToString writes "True" or "False", and bool.Parse reads these back.
            writer.WriteElementString("IsBold", IsBold.ToString());
            writer.WriteElementString("IsItalic", IsItalic.ToString());
            writer.WriteElementString("IsUnderline", IsUnderline.ToString());
            writer.WriteStartElement("FontBrush");
            // The brush writes its own element inside the FontBrush wrapper; Deserialize uses that
            // element's name to pick the brush class.
            FontBrush.Serialize(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            // The values below are assigned through the setters, so deserializing raises
            // FontInfoChanged for each value that differs from the current one.
            reader.ReadStartElement(FONTINFO);
            FontName = reader.ReadElementContentAsString("FontName", "");
            // float.Parse throws a FormatException when the text is not a number.
            FontSize = float.Parse(reader.ReadElementContentAsString("FontSize", ""), CultureInfo.InvariantCulture);
            IsBold = bool.Parse(reader.ReadElementContentAsString("IsBold", ""));
            IsItalic = bool.Parse(reader.ReadElementContentAsString("IsItalic", ""));
            IsUnderline = bool.Parse(reader.ReadElementContentAsString("IsUnderline", ""));
            reader.ReadStartElement("FontBrush");
            // The reader's current name is taken as the brush's root element name, and the factory
            // picks the brush type from it.
            var brush = BrushFactory.CreateFromRootName(reader.Name);
            brush.Deserialize(reader);
            FontBrush = brush;
            // Closes FontBrush first and then FontInfo, mirroring the two WriteEndElement calls in
            // Serialize.
            reader.ReadEndElement();
            reader.ReadEndElement();
        }
    }
}
