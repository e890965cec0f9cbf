using System;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime.TS
{
    /// <summary>
    /// The content and layout of one 500TS label: a text, an optional barcode and an optional clip
    /// art, written to the device as TS template XML. Lengths are in tenths of a point.
    /// </summary>
    public partial class TsLabel
    {
        public const string TextObjectName = "Text";
        public const string BarcodeObjectName = "Barcode";
        private const double UnitsPerInch = 720;
        private const double DefaultFontSize = 24;
        private const string DefaultFontName = "Arial";
        private Size _cachedSize;

        public TsLabel()
        {
            Text = new TextData(string.Empty);
            TapeWidth = TapeWidth.tw12;
            TextAutoFit = true;
            FixedLength = Consts.MinLabelLength;
            BarcodePosition = TsBarcodePosition.Right;
        }

        public TextData Text { get; set; }
        public TsBarcodeObject Barcode { get; set; }
        public TsClipartObject Clipart { get; set; }
        public TapeWidth TapeWidth { get; set; }
        public TsLayoutDirection LayoutDirection { get; set; }
        public double FixedLength { get; set; }
        public string CustomClipartLoc { get; set; }
        public bool TextAutoFit { get; set; }
        public TsBorderType Border { get; set; }
        public Alignment Alignment { get; set; }
        public LabelLengthMode LabelLengthMode { get; set; }
        public TsClipartPosition ClipartPosition { get; set; }
        public TsBarcodePosition BarcodePosition { get; set; }

        /// <summary>What a label is drawn with: the text to show instead of its own (null: its own) on a tape.</summary>
        public class RenderParams
        {
            public RenderParams(StyledText text, TapeWidth tapeWidth)
            {
                Text = text;
                TapeWidth = tapeWidth;
            }

            public StyledText Text { get; private set; }
            public TapeWidth TapeWidth { get; private set; }
        }

        public TsLabel DeepCopy()
        {
            TsLabel copy = (TsLabel)MemberwiseClone();
            copy.Barcode = Barcode == null ? null : Barcode.Clone();
            if (Clipart != null)
                copy.Clipart = CopyOf(Clipart);
            return copy;
        }

        private static TsClipartObject CopyOf(TsClipartObject clipart)
        {
            return clipart.IsSymbol ? new TsClipartObject(clipart.SymbolUnicode) : new TsClipartObject(clipart.ImageSource, clipart.ImageFilename);
        }

        public LabelObject GetTextObject(RenderParams renderParams)
        {
            StyledText text = renderParams.Text ?? Text.StyledText;
            if (text == null && string.IsNullOrEmpty(Text.Text))
                return null;
            return new TextObject(TextObjectName, text ?? new StyledText(Text.Text,
                new TextStyle(new FontInfo(DefaultFontName, DefaultFontSize, FontInfo.Style.None), Colors.Black)));
        }

        public LabelObject GetBarcodeObject(RenderParams renderParams)
        {
            return Barcode == null ? null : ((ITsObject)Barcode).GetRuntimeObject();
        }

        /// <summary>
        /// The label's size as last worked out: the length from the content (or the fixed length) and
        /// the tape width as height.
        /// </summary>
        public Size GetCachedLabelSize()
        {
            double length = LabelLengthMode == LabelLengthMode.Fixed ? FixedLength
                : Math.Max(Consts.MinLabelLength, Consts.DeviceLeftMargin + ContentLength());
            _cachedSize = new Size(length, TapeWidthMm() / 25.4 * UnitsPerInch);
            return _cachedSize;
        }

        /// <summary>True when a fixed-length label cannot hold its text without shrinking it.</summary>
        public bool IsTextContentExceedBoundaries()
        {
            return LabelLengthMode == LabelLengthMode.Fixed && !TextAutoFit
                && Consts.DeviceLeftMargin + ContentLength() > FixedLength;
        }

        /// <summary>
        /// The TS template of this label; withDesignerData adds what only the designer reads back
        /// (tape width, custom clip-art location).
        /// </summary>
        public XmlDocument GetLabelXmlDocument(bool withDesignerData)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement label = doc.CreateElement(Consts.LabelTag);
            doc.AppendChild(label);
            Add(label, Consts.LabelAlignmentTag, Alignment.ToString());
            Add(label, Consts.LabelOrientationTag, LayoutDirection.ToString());
            Add(label, Consts.LabelBorderTag, Border.ToString());
            Add(label, Consts.LabelBarcodePositionTag, BarcodePosition.ToString());
            Add(label, Consts.LabelAutofitTag, TextAutoFit.ToString());
            Add(label, Consts.LabelLengthTag, LabelLengthMode == LabelLengthMode.Fixed ? FixedLength.ToString(System.Globalization.CultureInfo.InvariantCulture) : "0");
            XmlElement text = Add(label, Consts.TextTag, null);
            FontInfo font = Text.StyledText == null || Text.StyledText.IsEmpty ? null : Text.StyledText.FontInfo;
            text.SetAttribute(Consts.TextAttributeFaceTag, font == null ? DefaultFontName : font.Name);
            text.SetAttribute(Consts.TextAttributeSizeTag, (font == null ? DefaultFontSize : font.Size).ToString(System.Globalization.CultureInfo.InvariantCulture));
            foreach (char c in Text.Text)
                Add(Add(text, Consts.TextCharacterTag, null), Consts.TextCodeTag, ((int)c).ToString());
            if (Barcode != null)
                ((ITsObject)Barcode).WriteTsFormat(Add(label, Consts.BarcodeTag, null));
            if (Clipart != null)
                ((ITsObject)Clipart).WriteTsFormat(Add(label, Consts.ClipartTag, null));
            if (withDesignerData)
            {
                XmlElement designer = Add(label, Consts.Calrorex8Tag, null);
                Add(designer, Consts.TapeWidthTag, TapeWidth.ToString());
                if (CustomClipartLoc != null)
                    Add(designer, Consts.CustomClipartLoc, CustomClipartLoc);
            }
            return doc;
        }

        private static XmlElement Add(XmlElement parent, string tag, string value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(tag);
            if (value != null)
                element.InnerText = value;
            parent.AppendChild(element);
            return element;
        }

        private double TapeWidthMm()
        {
            switch (TapeWidth)
            {
                case TapeWidth.tw6: return 6;
                case TapeWidth.tw9: return 9;
                case TapeWidth.tw19: return 19;
                case TapeWidth.tw24: return 24;
                default: return 12;
            }
        }

        /// <summary>
        /// The length the content takes along the tape: the text at its font size (an average glyph
        /// is 0.6 em), the barcode (11 modules a character, its size in dots a module) and the clip
        /// art (square, as high as the tape), with a gap between objects.
        /// </summary>
        private double ContentLength()
        {
            double length = Text.Text.Length * DefaultFontSize * 0.6 * 10;
            if (Barcode != null && BarcodePosition != TsBarcodePosition.Above && BarcodePosition != TsBarcodePosition.Below)
                length += Consts.InterObjectGap + (Barcode.Data ?? string.Empty).Length * 11 * (int)Barcode.Size * UnitsPerInch / 180;
            if (Clipart != null)
                length += Consts.InterObjectGap + TapeWidthMm() / 25.4 * UnitsPerInch;
            return length;
        }
    }
}
