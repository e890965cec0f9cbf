/*
 * Adapts a runtime text object to the integer, string and boolean text properties of the legacy
 * SDK. The common base converts alignment, colors, mirroring and vertical text to and from the
 * legacy encodings, packing shrink-to-fit into the top bit of Justify. The address-and-text class
 * adds two font settings, one for the first line and one for the rest, plus text and RTF setters
 * that rebuild the object's styled text. A flag records whether the fonts are read back from the
 * styled text or from the cached fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Text;

using DYMO.Common;
using DYMO.CALROREX.Legacy;
using DYMO.CALROREX.Runtime;


namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    internal class CommonTextAttributesImpl
    {
        private readonly DYMO.CALROREX.Runtime.TextBasedObject _runtimeObj;

        internal CommonTextAttributesImpl(DYMO.CALROREX.Runtime.TextBasedObject textObj)
        {
            _runtimeObj = textObj;
        }

        public int Justify
        {
            get
            {
                // Bit 31 carries shrink-to-fit on top of the converted alignment; for example,
                // alignment code 2 with shrink-to-fit gives 0x80000002, which reads back as a
                // negative int.
                uint pascalJust = (uint)LWLReader.TextAlignmentToPascalJustify(_runtimeObj.HorizontalAlignment);
                if (_runtimeObj.FitMode == TextFitMode.ShrinkToFit)
                    pascalJust = pascalJust | (1U << 31);
                return (int)pascalJust;
            }
            set
            {
                // The mask clears bits 30 and 31, and the byte cast keeps only the low 8 bits,
                // which alone select the alignment; bit 31 decides the fit mode, and a clear bit
                // resets it to None.
                _runtimeObj.HorizontalAlignment = LWLReader.PascalJustifyEnumToTextAlignment((byte)(value & 0x3FFFFFFF));
                if ((value & (1 << 31)) != 0)
                    _runtimeObj.FitMode = TextFitMode.ShrinkToFit;
                else
                    _runtimeObj.FitMode = TextFitMode.None;
            }
        }

        public int VJustify
        {
            get { return LWLReader.TextVerticalAlignmentToPascalJustifyVert(_runtimeObj.VerticalAlignment); }
            // Only the low 8 bits of the value are used.
            set { _runtimeObj.VerticalAlignment = LWLReader.PascalJustifyVertEnumToTextVerticalAlignment((byte)value); }
        }

        public bool Mirrored
        {
            get { return _runtimeObj.IsMirrored; }
            set { _runtimeObj.IsMirrored = value; }
        }

        public bool Vertical
        {
            get { return _runtimeObj.Verticalized; }
            set { _runtimeObj.Verticalized = value; }
        }

        public int TextColor
        {
            get { return CoLabelObject.ColorToInt32(_runtimeObj.ForegroundColor); }
            set { _runtimeObj.ForegroundColor = CoLabelObject.Int32ToColor(value); }
        }

        public int BackGroundColor
        {
            get { return CoLabelObject.ColorToInt32(_runtimeObj.BackgroundColor); }
            set { _runtimeObj.BackgroundColor = CoLabelObject.Int32ToColor(value); }
        }

        public bool ShadowEffect
        {
            get { return false; }
            set { }
        }

        public bool OutlineEffect
        {
            get { return false; } 
            set { }
        }
    }

    internal class AddressAndTextTextAttributes : CommonTextAttributesImpl, ISDKTextAttributes
    {
        private readonly DYMO.CALROREX.Runtime.TextBasedObject _runtimeObj;
        /// <summary>
        /// When text is rebuilt from plain text, _font1 styles the first line and _font2 the lines
        /// after it.
        /// </summary>
        private FontInfo _font1;
        private FontInfo _font2;
        /// <summary>
        /// True after construction or an RTF set, so the font getters read from the styled text;
        /// the Text setter makes it false, after which they return the cached fonts.
        /// </summary>
        private bool _isRtf;  

        public AddressAndTextTextAttributes(DYMO.CALROREX.Runtime.TextBasedObject textObj) : base(textObj)
        {
            _runtimeObj = textObj;

            _isRtf = true;

            // CALROREX 7 compatible
            // Retrieve or initialize _font1 and _font2
            Common.Pair<FontInfo, FontInfo> font;
            // Seeds both fonts from the existing styled text, so later plain-text edits keep the
            // fonts already on the object.
            font = GetFirstRestLineFontInfoFromStyledText(_runtimeObj.TextData.StyledText);
            _font1 = font.First;
            _font2 = font.Second;
        }

        private static Pair<FontInfo, FontInfo> GetFirstRestLineFontInfoFromStyledText(StyledText styledText)
        {
            // Example: for lines "Name", "Street", "City" the first font comes from "Name" and the
            // second from "Street"; with one line the second equals the first, and with none both
            // are the default label font.
            IEnumerable<Pair<IAttributedString<TextStyle>, TextStyle>> lines = AttributedStringUtils.SeparateToLines(styledText);
            Common.Pair<IAttributedString<TextStyle>, TextStyle> firstLine = lines.FirstOrDefault();
            Common.Pair<IAttributedString<TextStyle>, TextStyle> restLine = lines.Skip(1).FirstOrDefault();
            
            FontInfo firstLineFont = GetLineFontInfo(firstLine, CALROREXDefaults.LabelObjectFont);
            FontInfo restLinesFont = GetLineFontInfo(restLine, firstLineFont);
            return new Pair<FontInfo, FontInfo>(firstLineFont, restLinesFont);
        }

        private static FontInfo GetLineFontInfo(Pair<IAttributedString<TextStyle>, TextStyle> line, FontInfo defaultFont)
        {
            FontInfo lineFont = defaultFont;
            if (line != null)
            {
                // An empty line has no characters to read a font from, so the style carried with
                // the line is used; otherwise the font of its first run is used.
                if (line.First.IsEmpty)
                    lineFont = line.Second.FontInfo;
                else
                    lineFont = ((IEnumerable<AttributedStringElement<TextStyle>>)line.First).First().Attributes.FontInfo;
            }
            return lineFont;
        }

        private void UpdateStyledTextFromLineFontsAndColor(string plainText)
        {
            // Rebuilds the whole styled text, so per-run fonts and colors in the old text are
            // replaced by the two line fonts and the current foreground color.
            StyledText styledText = ComposeStyledText(plainText, _font1, _font2, CoLabelObject.Int32ToColor(TextColor));
            _runtimeObj.TextData = new TextData(styledText);
        }

        public string Text
        {
            get
            {
                return _runtimeObj.TextData.Text;
            }
            set
            {
                UpdateStyledTextFromLineFontsAndColor(value);
                _isRtf = false;
            }
        }

        private static StyledText ComposeStyledText(string plainText, FontInfo firstLineFont, FontInfo restLinesFont, System.Windows.Media.Color textColor)
        {
            StyledTextBuilder builder = new StyledTextBuilder();
            List<string> lines = Tools.SeparateStringToLines(plainText);
            FontInfo prevLineFont = firstLineFont;

            string firstLine = lines.FirstOrDefault();
            if (firstLine != null)
            {
                builder.Append(firstLine, new TextStyle(firstLineFont, textColor));
            }

            // Each line break takes the preceding line's font: for "Name\nStreet\nCity" the first
            // break uses the first-line font and the second uses the rest-lines font.
            foreach (string line in lines.Skip(1))
            {
                builder.Append(Environment.NewLine, new TextStyle(prevLineFont, textColor));
                builder.Append(line, new TextStyle(restLinesFont, textColor));
                prevLineFont = restLinesFont;
            }

            return builder.StyledText;
        }

        public string Font_1
        {
            get
            {
                // RTF -> FontInfo
                FontInfo fontInfo = _font1;
                if (_isRtf)
                {
                    fontInfo = GetFirstRestLineFontInfoFromStyledText(_runtimeObj.TextData.StyledText).First;
                }

                return LWLReader.FontInfoToString(fontInfo);
            }
            set
            {
                // FontInfo -> RTF
                FontInfo fontInfo = LWLReader.StringIntoFontInfo(value);
                _font1 = fontInfo;

                // Rebuilds from the current plain text so the new font applies at once; _isRtf is
                // left unchanged.
                UpdateStyledTextFromLineFontsAndColor(_runtimeObj.TextData.Text);
            }
        }

        public string Font_2
        {
            get
            {
                // RTF -> FontInfo
                FontInfo fontInfo = _font2;
                if(_isRtf)
                {
                    fontInfo = GetFirstRestLineFontInfoFromStyledText(_runtimeObj.TextData.StyledText).Second;
                }
                return LWLReader.FontInfoToString(fontInfo);
            }
            set
            {
                // FontInfo -> RTF
                FontInfo fontInfo = LWLReader.StringIntoFontInfo(value);
                _font2 = fontInfo;

                UpdateStyledTextFromLineFontsAndColor(_runtimeObj.TextData.Text);
            }
        }

        public string RichText
        {
            get
            {
                // Convert RTF to DataFormat.Rtf
                FlowDocument document = DymoRichTextBox.StyledTextToFlowDocument2(_runtimeObj.TextData.StyledText, new TextStyle(CALROREXDefaults.LabelObjectFont, CALROREXDefaults.LabelObjectFontColor), _runtimeObj.HorizontalAlignment, FlowDirection.LeftToRight);
                TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                range.Save(stream, System.Windows.DataFormats.Rtf);
                // The saved RTF bytes are decoded with the process's default encoding to form the
                // returned string.
                return Encoding.Default.GetString(stream.ToArray());
            }
            set
            {
                // Convert DataFormat.Rtf to RTF
                StyledText styledText = DymoRichTextBox.DataFormatTextToStyledText(value, System.Windows.DataFormats.Rtf);
                // Replaces the text and re-derives both line fonts from the parsed RTF, so a later
                // plain-text edit keeps these first-line and rest-line fonts.
                _runtimeObj.TextData = new TextData(styledText);

                Common.Pair<FontInfo, FontInfo> font = GetFirstRestLineFontInfoFromStyledText(styledText);
                _font1 = font.First;
                _font2 = font.Second;

                _isRtf = true;
            }
        }
    }
}
