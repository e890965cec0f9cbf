/*
 * Holds an address as styled text and draws it with an optional barcode made from the ZIP code
 * that AddressParser finds in that text, placed above or below the address or suppressed. Text set
 * through Address, TextData or DymoTextBlock has blank lines and edge spaces removed, and a
 * per-line font list is rebuilt from it so that pasted plain text can later be restyled line by
 * line. RenderOnePart and GetContentSize follow the same path: parse the ZIP, set it as the route
 * on the shared barcode renderer, measure the barcode, and shrink the text area by the barcode
 * height plus BarcodeMargin. If the ZIP is missing or the barcode does not fit, only the text is
 * used. State is saved and loaded both through XmlComposer/XmlRetriever and through XmlSerializer
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Keeps the address in the inherited textBlock and a parallel list of fonts built from its
    /// per-line styles. The barcode renderer is shared state: its Route is overwritten with the
    /// current ZIP before every size query or draw.
    /// </summary>
    [SerializationName("AddressObject")]
    public class AddressObject : TextBasedObject, IStyledTextInplaceEditable, IEquatable<AddressObject>
    {
        /// <summary>
        /// Gap between the text block and the barcode, used both when shrinking the text area and
        /// when summing content height; it is in the same units as the render bounds.
        /// </summary>
        private const double BarcodeMargin = 6;
        private const string StyledTextTag = "StyledText";

        /// <summary>
        /// Result of BarcodeStatus: OK when a ZIP was found, Suppressed when the position is
        /// Suppress, and InvalidZipFormat when AddressParser returns an empty ZIP.
        /// </summary>
        public enum PostnetBarcodeError : int
        {
            PostnetBarcodeOK = 0,
            PostnetBarcodeSuppressed,
            InvalidZipFormat,
        }

        /// <summary>
        /// Where the barcode goes relative to the address text; Suppress stops ZIP parsing and
        /// barcode use in rendering, sizing and BarcodeStatus.
        /// </summary>
        public enum PostnetBarcodePosition : int
        {
            Suppress = 0,
            AboveAddress,
            BelowAddress
        }

        /// <summary>
        /// One renderer is reused by every render and size call, and its Route is reassigned to the
        /// current ZIP right before each use, so no call may rely on a route left by an earlier
        /// one.
        /// </summary>
        private IMailBarcodeRenderer _iMailBarcode;
        private bool _show9DigitBarcodeOnly = false;
        private string _bcid = "00";
        private string _serviceid = "700";
        private string _mailerid = "900000229";
        /// <summary>
        /// New objects place the barcode above the address unless a constructor or setter says
        /// otherwise.
        /// </summary>
        private PostnetBarcodePosition _barcodePosition = PostnetBarcodePosition.AboveAddress;

        private const string Show9DigitTag = "ShowBarcodeFor9DigitZipOnly";
        private const string BarcodePositionTag = "BarcodePosition";
        private const string LineFontsTag = "LineFonts";
        private const string FontTag = "Font";

        /// <summary>
        /// Font of each address line, in line order. It is rebuilt from the text by the
        /// constructors, the Address setter and the styled path of TextData, and it is used to
        /// restyle plain text that comes in through TextData.
        /// </summary>
        private List<FontInfo> _linesFontInfoColl = new List<FontInfo>();

        #region ctors

        /// <summary>
        /// Parameterless constructor for serializers; unlike the public constructors it does not
        /// set IsVariable and leaves the line-font list empty.
        /// </summary>
        private AddressObject()
            : base(string.Empty)
        {
            // Every constructor builds the renderer from the same three fixed field values and an
            // empty route; the real route is the ZIP assigned before each measurement or draw.
            _iMailBarcode = new IMailBarcodeRenderer(_bcid, _serviceid, _mailerid, "", Rotation);
        }

        public AddressObject(string name)
            : base(name)
        {
            IsVariable = true;

            _iMailBarcode = new IMailBarcodeRenderer(_bcid, _serviceid, _mailerid, "", Rotation);
            // If the text is empty, CreateLinesFontInfoCollection returns early and the list stays
            // empty.
            CreateLinesFontInfoCollection();
        }

        public AddressObject(string name, TextAlignment horizontalAlignment, TextVerticalAlignment verticalAlignment, TextFitMode fitMode,
                                        bool useFullFontHeight, bool verticalized,
                                        StyledText address, bool show9DigitBarcode, PostnetBarcodePosition barcodePosition)
            : base(name, horizontalAlignment, verticalAlignment, fitMode, useFullFontHeight, verticalized)
        {
            IsVariable = true;

            // Assigned to textBlock directly, not through Address, so blank lines in the given
            // text are kept here.
            textBlock.StyledText = address;
            _show9DigitBarcodeOnly = show9DigitBarcode;
            _barcodePosition = barcodePosition;
            _iMailBarcode = new IMailBarcodeRenderer(_bcid, _serviceid, _mailerid, "", Rotation);
            CreateLinesFontInfoCollection();
        }

        public AddressObject(string name, string address, FontInfo font)
            : base(name)
        {
            IsVariable = true;

            // The whole address becomes one run in a single style made from the given font and the
            // current ForegroundColor.
            textBlock.StyledText = new StyledText(address, new TextStyle(font, ForegroundColor));
            _iMailBarcode = new IMailBarcodeRenderer(_bcid, _serviceid, _mailerid, "", Rotation);
            CreateLinesFontInfoCollection();
        }

        public AddressObject(string name, string address, FontInfo font, PostnetBarcodePosition barcodePosition, bool isVariable)
            : base(name)
        {
            IsVariable = isVariable;

            textBlock.StyledText = new StyledText(address, new TextStyle(font, ForegroundColor));
            _barcodePosition = barcodePosition;
            _iMailBarcode = new IMailBarcodeRenderer(_bcid, _serviceid, _mailerid, "", Rotation);
            CreateLinesFontInfoCollection();
        }

        public AddressObject(string name, StyledText address, bool isVariable)
            : base(name)
        {
            IsVariable = isVariable;

            textBlock.StyledText = address;
            _iMailBarcode = new IMailBarcodeRenderer(_bcid, _serviceid, _mailerid, "", Rotation);
            CreateLinesFontInfoCollection();
        }

        public AddressObject(string name, StyledText address, PostnetBarcodePosition barcodePosition,
            bool show9DigitBarcodeOnly, string linkedObjectName)
            : base(name)
        {
            IsVariable = true;
            // Only this constructor sets LinkedObjectName.
            LinkedObjectName = linkedObjectName;
            textBlock.StyledText = address;
            _barcodePosition = barcodePosition;
            _show9DigitBarcodeOnly = show9DigitBarcodeOnly;
            _iMailBarcode = new IMailBarcodeRenderer(_bcid, _serviceid, _mailerid, "", Rotation);
            CreateLinesFontInfoCollection();
        }

        public AddressObject(XmlRetriever xmlRetriever)
            : base(xmlRetriever)
        {
            // Reads the StyledText element back into runs, each style rebuilt by
            // TextStyle.Deserialize; Serialize writes the same tag with TextStyle.Compose.
            textBlock.StyledText = new StyledText((IAttributedString<TextStyle>) xmlRetriever.AsAttributedString<TextStyle>(StyledTextTag, 
                new XmlRetriever.DeserializeDelegate<TextStyle>(TextStyle.Deserialize)));
            _show9DigitBarcodeOnly = xmlRetriever.AsBool(Show9DigitTag);
            // Parsed by enum name, which matches the ToString value that Serialize writes.
            _barcodePosition = xmlRetriever.AsEnum<PostnetBarcodePosition>(BarcodePositionTag);
            // CreateLinesFontInfoCollection below replaces these loaded fonts whenever the loaded
            // text is non-empty, so they survive only for an empty address.
            InitLineFonts(xmlRetriever);

            _iMailBarcode = new IMailBarcodeRenderer(_bcid, _serviceid, _mailerid, "", Rotation);
            CreateLinesFontInfoCollection();
        }

        /// <summary>
        /// Adds one FontInfo per Font child of the LineFonts element and skips non-element nodes
        /// and elements with other names; a missing LineFonts element leaves the list unchanged.
        /// </summary>
        private void InitLineFonts(XmlRetriever xmlRetriever)
        {
            if (xmlRetriever.Root[LineFontsTag] == null)
            {
                return;
            }

            foreach (XmlNode node in xmlRetriever.Root[LineFontsTag].ChildNodes)
            {
                var element = node as XmlElement;
                if (element == null || element.Name != FontTag)
                {
                    continue;
                }

                _linesFontInfoColl.Add(xmlRetriever.AsFontInfo(element));
            }
        }

        #endregion

        /// <summary>
        /// Writes base state first, then the text runs, the 9-digit flag, the position as its enum
        /// name and, if there are any, the line fonts; the XmlRetriever constructor reads the same
        /// tags.
        /// </summary>
        public override void Serialize(XmlComposer xmlComposer)
        {
            base.Serialize(xmlComposer);

            xmlComposer.Add<TextStyle>(StyledTextTag, textBlock.StyledText,
                new XmlComposer.SerializeDelegate<TextStyle>(TextStyle.Compose));
            xmlComposer.Add(Show9DigitTag, _show9DigitBarcodeOnly);
            xmlComposer.Add(BarcodePositionTag, _barcodePosition.ToString());

            SerializeLineFonts(xmlComposer);
        }

        private void SerializeLineFonts(XmlComposer xmlComposer)
        {
            // An empty font list writes no LineFonts element at all, which InitLineFonts reads
            // back as nothing to load.
            if (_linesFontInfoColl.Count <= 0)
            {
                return;
            }

            var lineFontsGroup=xmlComposer.Add(LineFontsTag);
            var lineFontComposer = new XmlComposer(lineFontsGroup, xmlComposer);
            
            foreach (FontInfo fi in _linesFontInfoColl)
            {
                lineFontComposer.Add(FontTag, fi);
            }
        }

        /// <summary>
        /// The full constructor sets the text directly and rebuilds the font list from it. The
        /// object initializer runs after the constructor and replaces that list with a copy of this
        /// object's list, so the clone keeps the exact fonts without sharing the list instance.
        /// </summary>
        protected override LabelObject CloneWidget()
        {
            return new AddressObject(Name, HorizontalAlignment, VerticalAlignment, FitMode, UseFullFontHeight, Verticalized, Address,
                                        Show9DigitBarcodeOnly, BarcodePosition)
                          {
                              _linesFontInfoColl = new List<FontInfo>(_linesFontInfoColl)
                          };
        }

        public bool Equals(AddressObject other)
        {
            if (other == null)
            {
                return false;
            }

            // Fonts are compared with LinesFontInfoEquals, which accepts a longer list whose extra
            // entries repeat the last shared font.
            return EqualsBase(other) && 
                BarcodePosition == other.BarcodePosition && 
                Show9DigitBarcodeOnly == other.Show9DigitBarcodeOnly && 
                LinesFontInfoEquals(_linesFontInfoColl, other._linesFontInfoColl) &&
                textBlock.Equals(other.textBlock);
        }

        /// <summary>
        /// Compares element by element over the shorter length. When the lengths differ, the lists
        /// still count as equal if every extra entry in the longer list equals the last shared
        /// entry. Example: [A, B] and [A, B, B, B] are equal; [A, B] and [A, B, C] are not; [] and
        /// [A] are not, because there is no shared last entry.
        /// </summary>
        private static bool LinesFontInfoEquals(List<FontInfo> c1, List<FontInfo> c2)
        {
            #region null pointers validation
            if (ReferenceEquals(c1, c2))
            {
                return true;
            }

            if ((c1 != null && c2 == null) || (c1 == null && c2 != null))
            {
                return false;
            }

            #endregion
            int cnt=Math.Min(c1.Count, c2.Count);
            int i;

            for (i = 0; i < cnt; ++i)
            {
                if (!c1[i].Equals(c2[i]))
                {
                    return false;
                }
            }

            if (c1.Count == c2.Count)
            {
                return true;
            }

            // examine latter portion for the same elements values          
            if(cnt==0)// one of collection is empty
            {
                return false;
            }

            var biggerCollection = (c1.Count > c2.Count) ? c1 : c2;  
            // cnt is at least 1 here, so cnt - 1 is the last index both lists share.
            var lastElement = biggerCollection[cnt - 1];
            
            for (int j = cnt; j < biggerCollection.Count; ++j)
            {
                if (!biggerCollection[j].Equals(lastElement))
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Strict counterpart of LinesFontInfoEquals: the lists are equal only when they are the
        /// same instance (including both null), or when they have the same count and their elements
        /// are pairwise Equals.
        /// </summary>
        private static bool ListEquals<T>(IList<T> c1, IList<T> c2) where T : class
        {
            #region null pointers validation
            if (ReferenceEquals(c1, c2))
            {
                return true;
            }

            if ((c1 != null && c2 == null) || (c1 == null && c2 != null))
            {
                return false;
            }
            #endregion

            int cnt = c1.Count;

            if (cnt != c2.Count)
            {
                return false;
            }

            for (int i = 0; i < cnt; ++i)
            {
                var elem = c1[i];

                if (!elem.Equals(c2[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reading returns the live text. Writing strips blank lines and edge spaces through
        /// RemoveBlankLinesFromStyledText and rebuilds the per-line font list; assigning
        /// textBlock.StyledText directly, as the constructors do, skips both steps.
        /// </summary>
        [XmlElement(ElementName = StyledTextTag, Order = 0)]
        public StyledText Address
        {
            get { return textBlock.StyledText; }
            set 
            { 
                textBlock.StyledText = RemoveBlankLinesFromStyledText(value);
                CreateLinesFontInfoCollection();
            }
        }
      
        [XmlIgnore]
        public bool Show9DigitBarcodeOnly
        {
            get { return _show9DigitBarcodeOnly; }
            set { _show9DigitBarcodeOnly = value; }
        }
       
        /// <summary>
        /// String form of Show9DigitBarcodeOnly for XmlSerializer. It writes exactly "True" or
        /// "False"; on read, Boolean.Parse throws FormatException for anything other than a true or
        /// false word.
        /// </summary>
        [XmlElement(Show9DigitTag, Order = 1)]
        public string XMLShow9DigitBarcodeOnly
        {
            get 
            {
                string strVal = "False";
                if (Show9DigitBarcodeOnly)
                {
                    strVal = "True";
                }
                return strVal; 
            }
            set { Show9DigitBarcodeOnly = Boolean.Parse(value); }
        }

        [XmlElement(ElementName = BarcodePositionTag, Order = 2)]
        public PostnetBarcodePosition BarcodePosition
        {
            get { return _barcodePosition; }
            set { _barcodePosition = value; }
        }

        /// <summary>
        /// Returns and replaces the list instance itself, not a copy, so callers that change it
        /// change this object's line fonts.
        /// </summary>
        [XmlIgnore]
        public List<FontInfo> LinesFontInfoCollection
        {
            get{ return _linesFontInfoColl;}
            set{ _linesFontInfoColl = value;}
        }

        /// <summary>
        /// Wraps the live list for XmlSerializer; on read, the deserialized list replaces the
        /// current one.
        /// </summary>
        [XmlElement(ElementName = LineFontsTag, Order = 3)]
        public XmlLineFonts LineFonts
        {
            get{ return new XmlLineFonts{ LineFonts = LinesFontInfoCollection};}
            set { LinesFontInfoCollection = value.LineFonts; }
        }

        /// <summary>
        /// True when pos equals the string length, that is, one past the last character.
        /// </summary>
        private bool IsEOL(string test, int pos)
        {
            if (test.Length == pos)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for empty or whitespace-only lines.
        /// </summary>
        private bool IsLineEmpty(string line)
        {
            return line.Trim() == string.Empty;    
        }

        /// <summary>
        /// Turns a whitespace-only line into an empty string and returns any other line unchanged
        /// and untrimmed; NormalizeMultilineString does the trimming according to each line's
        /// position.
        /// </summary>
        private string TrimLineIfSpacesOnly(string line)
        {
            if (line.Trim() != string.Empty)
            {
                return line;
            }
            return line.Trim();
        }

        /// <summary>
        /// Rebuilds the per-line font list from the current text. The early return on empty text
        /// keeps the previous list, so fonts from earlier text or from LineFonts stay available for
        /// restyling later plain text.
        /// </summary>
        private void CreateLinesFontInfoCollection()
        {
            if (DymoTextBlock.StyledText.IsEmpty)
            {
                return;
            }

            _linesFontInfoColl.Clear();
            
            foreach (var style in DYMO.CALROREX.Runtime.DymoTextBlock.TextStylesByLine(DymoTextBlock.StyledText))
            {
                _linesFontInfoColl.Add(style.FontInfo);
            }
        }

        
        /// <summary>
        /// Normalizes each style run separately so run boundaries and styles survive. trimStart
        /// starts true, and afterwards it tells whether the previous run ended on a line break, so
        /// leading space is trimmed only where a line starts; only the last run is trimmed at its
        /// end. Example: runs "  John\r\n\r\n" and "Main St  " become "John\r\n" and "Main St",
        /// giving "John\r\nMain St". The inner blank line is dropped, and the final empty piece is
        /// kept because that run is not last.
        /// </summary>
        private StyledText RemoveBlankLinesFromStyledText(StyledText stext)
        {
            #region Skip empty text
            // Do this simple check before we rebuild the string collection
            if (string.Compare(stext.String, string.Empty, StringComparison.Ordinal) == 0)
            {
                return stext;
            }
            #endregion

            // Copies the runs into a list so the loop can tell which run is the last one.
            List<AttributedStringElement<TextStyle>> collAttrStrs = new List<AttributedStringElement<TextStyle>>(stext); 
            if (collAttrStrs.Count == 0)
            {
                return stext;
            }

			StyledText stextModified = new StyledText();

            // First pass see if the test begins with a blank line
			bool trimStart = true;
            bool newLineEnded = false;

            // we should trim last string output too 
            int cnt = 0;
            
			foreach (AttributedStringElement<TextStyle> ase in collAttrStrs)
            {
                cnt++;
                string normalizedStr = NormalizeMultilineString(ase.String, trimStart, (cnt == collAttrStrs.Count), out newLineEnded);
                // Runs that normalize to nothing are left out, including a null result when every
                // piece was dropped.
                if (!string.IsNullOrEmpty(normalizedStr))
                {
                    stextModified += new StyledText(normalizedStr, ase.Attributes);
                }
                trimStart = newLineEnded;
            }

            return stextModified;
        }

		/// <summary>
		/// Normalizes all lines in multilined string, removing empty lines and trimming the lines
		/// </summary>
		/// <param name="data">String on input</param>
        /// <param name="newLineEnded">Reports whether last of string ends by EOL with empty content (similar to boolean on-success return value)</param>
		/// <returns>Normalized data</returns>
        private string NormalizeMultilineString(string data, bool trimStart, bool trimEnd, out bool newLineEnded)
        {
            
            // newLineEnded stays false for null, empty or single-piece input; null or empty input
            // is returned unchanged.
            newLineEnded = false;
            if(String.IsNullOrEmpty(data))
            {
                return data;
            }

            // "\r\n" is listed before "\r", so a CRLF pair splits once instead of leaving an empty
            // piece between \r and \n. Empty pieces are kept, so a trailing break gives a final
            // empty piece.
            string[] eol = {"\r\n", "\r", "\n"};

            // separate string by new lines
            string[] symbol = data.Split(eol, StringSplitOptions.None);
            
            // if string was not split, use it for analyze
            if (symbol.Length == 1) 
            {
                // No line break: only the ends allowed by the flags are trimmed. Empty char arrays
                // make TrimStart and TrimEnd remove white space.
                if (trimStart && trimEnd)
                {
                    return data.Trim();
                }
                if (trimStart)
                {
                    return data.TrimStart(new char[] { });
                }
                if (trimEnd)
                {
                    return data.TrimEnd(new char[] { });
                }
                return data;
            }

            // replace strings in splited array by strings without space lines
            string sRet = null;
            // Middle pieces are always trimmed on both sides and dropped when empty. The first
            // piece keeps its leading space unless trimStart is set, the last keeps its trailing
            // space unless trimEnd is set, and an empty first or last piece is dropped only under
            // the matching flag. Example: "\r\n  12 Oak  \r\n\r\nSpring" with both flags gives "12
            // Oak\r\nSpring".
            for (int i = 0; i < symbol.Length; i++)
            {
                string sTemp = TrimLineIfSpacesOnly(symbol[i]);
                if (i == 0)
                {
                    if (!string.IsNullOrEmpty(sTemp))
                    {
                        sTemp = sTemp.TrimEnd(new char[] {});
                        if(trimStart)
                        {
					        sTemp = sTemp.TrimStart(new char[] { });
                        }
                    }
                }
                if (i > 0 && i < symbol.Length - 1)
                {
                    if (!string.IsNullOrEmpty(sTemp))
                    {
				        sTemp = sTemp.Trim(); 
                    }
                }
                // we need take care also about last line right triming
                if (i == symbol.Length - 1)
                {
                    if (!string.IsNullOrEmpty(sTemp))
                    {
                        sTemp = sTemp.TrimStart(new char[] { });
                        if(trimEnd)
                        {
						    sTemp = sTemp.TrimEnd(new char[] { });
                        }
                    }
                }

                if ((0 == i) && trimStart && string.IsNullOrEmpty(sTemp))
                {
                    continue;
                }
                
                // Skip the last string if it's possibly empty
                if ((i == symbol.Length - 1) && trimEnd && string.IsNullOrEmpty(sTemp))
                {
                    continue;
                }

                // Skip empty lines in the middle
                if ((i > 0) && (i<symbol.Length-1) && string.IsNullOrEmpty(sTemp))
                {
                    continue;
                }

                // sRet stays null until a piece is kept, so the result is null when every piece is
                // dropped. Kept pieces are joined with CRLF, whatever break the input used.
                if (sRet == null)
                {
                    sRet = string.Empty;
                    sRet += sTemp;
                }
                else
                {
                    sRet = sRet + eol[0] + sTemp;
	            }
	        }

            // True when the raw last piece is blank, meaning the run ended on a line break,
            // possibly followed by spaces; the caller passes it as trimStart for the next run.
            newLineEnded = IsLineEmpty(symbol[symbol.Length - 1]);
			return sRet;
        }

        /// <summary>
        /// Uses the same Suppress check and ZIP rule as rendering, so OK here means a ZIP was
        /// found, not that the barcode fits the bounds.
        /// </summary>
        [XmlIgnore]
        public PostnetBarcodeError BarcodeStatus
        {
            get
            {
                if (_barcodePosition == PostnetBarcodePosition.Suppress)
                {
                    return PostnetBarcodeError.PostnetBarcodeSuppressed;
                }

                // Status, rendering and sizing all use the ZIP rule set by
                // Show9DigitBarcodeOnly.
                string zip = GetZipCode(Address.String, _show9DigitBarcodeOnly);
                if (zip == string.Empty)
                {
                    return PostnetBarcodeError.InvalidZipFormat;
                }

                return PostnetBarcodeError.PostnetBarcodeOK;
            }
        }

        /// <summary>
        /// Places the barcode against the fitted text rectangle. For AboveAddress, x and y come
        /// from the alignment helpers with the text size as the second block, so the barcode sits
        /// at the top of the combined block. For BelowAddress it starts BarcodeMargin under the
        /// text's bottom edge. Any other position gives a zero-size rectangle at the origin.
        /// </summary>
        private Rect CalcBarcodeBounds(Rect bounds, Rect rcAddress, Size szBarcode)
        {
            // calc barcode position
            if (_barcodePosition == PostnetBarcodePosition.AboveAddress)
            {
                return new Rect(
                    GetAlignedPosX(bounds, szBarcode, rcAddress.Size),
                    GetAlignedPosY(bounds, szBarcode, rcAddress.Size),
                    szBarcode.Width, szBarcode.Height);
            }
            else if (_barcodePosition == PostnetBarcodePosition.BelowAddress)
            {
                return new Rect(
                    GetAlignedPosX(bounds, szBarcode, rcAddress.Size),
                    rcAddress.Bottom + BarcodeMargin,
                    szBarcode.Width, szBarcode.Height);
            }

            return new Rect();
        }

        /// <summary>
        /// Reserves the barcode height plus BarcodeMargin at the top (AboveAddress) or bottom
        /// (BelowAddress) of the bounds and returns the rest for the text. Example: bounds 100 high
        /// and a barcode 20 high reserve 26, leaving a text rect 74 high that starts at Top + 26
        /// when above, or at Top when below.
        /// </summary>
        private Rect CalcTextBounds(Rect bounds, Size szBarcode, FlowDirection dir, out bool disableBarcode)
        {
            Rect rcAddress = bounds;
            double height = szBarcode.Height + BarcodeMargin;
            // The reserved strip would take all the height, so the text keeps the full bounds and
            // the barcode is dropped.
            if (height >= bounds.Height)
            {
                disableBarcode = true;
                return bounds; // no space to draw text
            }
            disableBarcode = false;

            // calc text bounds with barcode height in mind
            if (_barcodePosition == PostnetBarcodePosition.AboveAddress)
            {   // keep text rectangle below barcode
                rcAddress = new Rect(bounds.Left, bounds.Top + height, bounds.Width, bounds.Height - height);
            }
            else if (_barcodePosition == PostnetBarcodePosition.BelowAddress)
            {   // keep text rectangle above barcode
                rcAddress = new Rect(bounds.Left, bounds.Top, bounds.Width, bounds.Height - height);
            }

            FormattedText ft = textBlock.GetFormattedText(dir, ' ');

            // We need adjust the text bounds to the actual text size

            Size szRetAddr = textBlock.GetFittedSize(ft, rcAddress);

            // If it does not fit, we do not print the barcode at all
            if (textBlock.FitMode == TextFitMode.None && !IsSizeInside(rcAddress, szRetAddr))
            {
                // Only FitMode None is checked here; in that case the text gets the full bounds
                // back and no barcode is drawn.
                disableBarcode = true;
                return bounds;
            }

            // Example: bounds at X 0 and 200 wide, a barcode 120 wide and text 80 wide give xPos =
            // 0 + 100 - 60 = 40, so the narrower text starts at the same left edge as the centred
            // barcode.
            if ( (HorizontalAlignment == TextAlignment.CenterBlock) && (szRetAddr.Width < szBarcode.Width) )
            {   // on center block justify barcode against larger object
                double xPos = GetAlignedPosX(bounds, szBarcode, szRetAddr);
                rcAddress = new Rect(xPos, rcAddress.Top, szRetAddr.Width, bounds.Height - height);
            }

            return rcAddress;
        }

        /// <summary>
        /// Left edge for a block of width szPrimary.Width. CenterBlock centres the wider of
        /// szPrimary and szExt, so barcode and text share one left edge; unknown alignments fall
        /// back to the left edge.
        /// </summary>
        private double GetAlignedPosX(Rect frame, Size szPrimary, Size szExt)
        {
            if (HorizontalAlignment == TextAlignment.Left)
            {
                return frame.X;
            }
            else if (HorizontalAlignment == TextAlignment.Right)
            {
                return frame.Right - szPrimary.Width;
            }
            else if (HorizontalAlignment == TextAlignment.Center)
            {
                return frame.X + (frame.Width / 2 - szPrimary.Width / 2);
            }
            else if (HorizontalAlignment == TextAlignment.CenterBlock)
            {
                return frame.X + (frame.Width / 2 - Math.Max(szPrimary.Width, szExt.Width) / 2);
            }
            else
            {
                return frame.X;
            }
        }

        /// <summary>
        /// Top edge for szPrimary stacked on szExt. Middle centres the sum of both heights and
        /// Bottom aligns that sum to the bottom; BarcodeMargin is not part of the sum. Example:
        /// frame Y 0 and height 100, barcode 20 and text 50 under Middle give 0 + 50 - 35 = 15.
        /// </summary>
        private double GetAlignedPosY(Rect frame, Size szPrimary, Size szExt)
        {
            if (VerticalAlignment == TextVerticalAlignment.Top)
            {
                return frame.Y;
            }
            else if (VerticalAlignment == TextVerticalAlignment.Middle)
            {
                return frame.Y + (frame.Height / 2 - (szPrimary.Height + szExt.Height) / 2);
            }
            else if (VerticalAlignment == TextVerticalAlignment.Bottom)
            {
                return frame.Bottom - (szPrimary.Height + szExt.Height);
            }
            else
            {
                return frame.Y;
            } 
        }

        /// <summary>
        /// Draws only the text when the barcode is suppressed, no ZIP is found, or the measured
        /// barcode is zero-width or does not fit the bounds. Otherwise it draws the text in its
        /// reduced rectangle and then the barcode next to the fitted text.
        /// </summary>
        public override void RenderOnePart(RenderParams renderParams)
        {
            DrawingContext dc = renderParams.RenderDrawingContext;
            Rect bounds = renderParams.Bounds;
            FlowDirection dir = renderParams.FlowDirection;

            string zip = string.Empty;
            if (BarcodePosition != PostnetBarcodePosition.Suppress)
            {
               zip = GetZipCode(GetAddressString(), _show9DigitBarcodeOnly);
            }
            if (zip == string.Empty)
            {
                textBlock.Render(dc, bounds, dir, renderParams.IsPrinting); // just draw text
                return;
            }

            // Route is set before measuring and drawing so both use this object's ZIP on the
            // shared renderer.
            _iMailBarcode.Route = zip;
            Size szBarcode = _iMailBarcode.GetBarcodeSize(renderParams.DeviceResolution.X, renderParams.DeviceResolution.Y, bounds);
            if (!IsSizeInside(bounds, szBarcode) || szBarcode.Width <= 0)
            {
                textBlock.Render(dc, bounds, dir, renderParams.IsPrinting); // just draw text
                return;
            }

            // calc text rectangle
            bool disableBarcode;
            Rect rcAddress = CalcTextBounds(bounds, szBarcode, dir, out disableBarcode);
            // The text is drawn even when CalcTextBounds disables the barcode; in that case
            // rcAddress is the full bounds.
            textBlock.Render(dc, rcAddress, dir, renderParams.IsPrinting);

            if (disableBarcode)
            {   
                return;
            }

            FormattedText ft = textBlock.GetFormattedText(dir, ' ');
            
            // The barcode is positioned against the rectangle the text actually occupies after
            // fitting, not against the reserved text area.
            Rect rcText = textBlock.GetFittedRect(ft, rcAddress);
            Rect rcBarcode = CalcBarcodeBounds(bounds, rcText, szBarcode);
            
            if (rcBarcode.IsEmpty)
            {
                return;
            }

            _iMailBarcode.RenderBarcode(dc, renderParams.DeviceResolution.X, renderParams.DeviceResolution.Y, rcBarcode, Rotation, false);
        }

        /// <summary>
        /// Measures the text in bounds reduced by the barcode strip, with the height kept at 1 or
        /// more, then adds the barcode back. Example: a 120 x 20 barcode and text measured at 150 x
        /// 50 give max(120, 150) = 150 wide and 20 + 50 + 6 = 76 high.
        /// </summary>
        public override Size GetContentSize(RenderParams renderParams)
        {
            Rect bounds = renderParams.Bounds;
            Rect rcAddress = new Rect(bounds.X, renderParams.Bounds.Y, renderParams.Bounds.Width, renderParams.Bounds.Height); 

            Size szBarcode = new Size(0, 0);

            if (BarcodePosition != PostnetBarcodePosition.Suppress)
            {
                string zip = GetZipCode(GetAddressString(), _show9DigitBarcodeOnly);
                if (zip != string.Empty)
                {
                    _iMailBarcode.Route = zip;
                    szBarcode = _iMailBarcode.GetBarcodeSize(renderParams.DeviceResolution.X, renderParams.DeviceResolution.Y, renderParams.Bounds);

                    if (IsSizeInside(rcAddress, szBarcode) && szBarcode.Width > 0)
                    {
                        double height = szBarcode.Height + BarcodeMargin;
                        if (BarcodePosition == PostnetBarcodePosition.BelowAddress)
                        {   
                            rcAddress = new Rect(renderParams.Bounds.X, renderParams.Bounds.Y, 
                                renderParams.Bounds.Width, Math.Max(1, renderParams.Bounds.Height - (height)));
                        }
                        if (BarcodePosition == PostnetBarcodePosition.AboveAddress)
                        {   
                            rcAddress = new Rect(renderParams.Bounds.X, renderParams.Bounds.Y + height, 
                                renderParams.Bounds.Width, Math.Max(1, renderParams.Bounds.Height - (height))); 
                         }
                    }
                }
            } 

            RenderParams newRenderParams = new RenderParams(renderParams, rcAddress);
            Size sz = base.GetContentSize(newRenderParams);

            // The barcode is added whenever it was measured with a positive size, including when
            // it did not fit the bounds and the text area was left unreduced.
            if ((BarcodePosition != PostnetBarcodePosition.Suppress) && szBarcode.Width > 0 && szBarcode.Height > 0)
            {
                sz = new Size(Math.Max(szBarcode.Width, sz.Width), szBarcode.Height + sz.Height + BarcodeMargin);
            }

            return sz;
        }

        /// <summary>
        /// Reading wraps the current styled text. Writing ignores null; styled input goes through
        /// blank-line removal and rebuilds the line fonts, while plain input keeps the current line
        /// fonts and uses them to style the cleaned text.
        /// </summary>
        [XmlIgnore]
        public override IText TextData
        {
            get { return new TextData(textBlock.StyledText); }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (value.StyledText != null)
                {   // setting up styled text has an advantage over GetAsText method, as it takes into account line styles
                    textBlock.StyledText = RemoveBlankLinesFromStyledText(value.StyledText);
                    CreateLinesFontInfoCollection();
                }
                else
                {   // our styled text created from plain text does more sophisticated analysis of styled text
                    List<string> collStr = Tools.SeparateStringToLines(value.Text);
                    // Walks backwards so RemoveAt does not shift lines that are still to be
                    // checked. Example: lines "A", "  ", "B" become "A\r\nB".
                    for (int i = collStr.Count - 1; i >= 0; i--)
                    {
                        string str = collStr[i];
                        if (str.Trim().Length == 0)
                        {   // remove empty lines
                            collStr.RemoveAt(i);
                        }
                    }
                    // Lines are rejoined with CRLF and no trailing break; unlike the styled path,
                    // spaces at the start and end of a kept line stay.
                    string textData = string.Empty;
                    for (int i = 0; i < collStr.Count; ++i)
                    {
                        string str = collStr[i];
                        if (i < (collStr.Count - 1))
                        {
                            textData += str + "\r\n";
                        }
                        else
                        {
                            textData += str;
                        }
                    }
                    // We need make sure Address object accepts clipboard texts, containg formatting for barcode
                    textBlock.StyledText = DYMO.CALROREX.Runtime.DymoTextBlock.ApplyTextStyles(LinesFontInfoCollection,
                        ForegroundColor, textData, DefaultTextStyle);
                }
            }
        }
               

        /// <summary>
        /// Values are converted by TextObject.GetTextData and then passed to the TextData setter,
        /// so the same cleanup applies.
        /// </summary>
        [XmlIgnore]
        public override object Data
        {
            get { return TextData; }
            set { TextData = TextObject.GetTextData(value); }
        }
        
        private string GetAddressString()
        {
            return textBlock.StyledText.String;
        }

        /// <summary>
        /// Places the size at the bounds' top-left corner and tests containment, so only width and
        /// height matter; an exact fit counts as inside.
        /// </summary>
        private bool IsSizeInside(Rect bounds, Size sz)
        {
            Rect rc = new Rect(bounds.Location, sz);
            return bounds.Contains(rc);
        }

        /// <summary>
        /// Creates a new AddressParser on each call. An empty Zip means there is no usable ZIP,
        /// which every caller treats as no barcode.
        /// </summary>
        private string GetZipCode(string address, bool b9DigitsOnly)
        {
            AddressParser a = new AddressParser(address, b9DigitsOnly);

            return a.Zip;
        }

        #region IStyledTextEditable impl

        /// <summary>
        /// The setter goes through Address, so the incoming text loses its blank lines and the line
        /// fonts are rebuilt before the layout settings are copied.
        /// </summary>
        [XmlIgnore]
        public IDymoTextBlock DymoTextBlock
        {
            get { return textBlock; }
            set
            {
                Address = value.StyledText;
                HorizontalAlignment = value.HorizontalAlignment;
                VerticalAlignment = value.VerticalAlignment;
                FitMode = value.FitMode;
                UseFullFontHeight = value.UseFullFontHeight;
                Verticalized = value.Verticalized;
            }
        }

        /// <summary>
        /// Style from the first line's font when the list has entries, otherwise from
        /// CALROREXDefaults.LabelObjectFont; the colour is always ForegroundColor.
        /// </summary>
        [XmlIgnore]
        public TextStyle DefaultTextStyle
        {
            get
            {
                if (_linesFontInfoColl.Count > 0)
                {
                    return new TextStyle(_linesFontInfoColl[0], ForegroundColor);
                }
                
                return new TextStyle(CALROREXDefaults.LabelObjectFont, ForegroundColor);
            }
        }

        /// <summary>
        /// One style per stored line font, in order, or only DefaultTextStyle when the list is
        /// empty, so the result always has at least one style.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<TextStyle> LineStylesOnPaste
        {
            get
            {
                List<TextStyle> supportedStyles = new List<TextStyle>();

                if (_linesFontInfoColl.Count == 0)
                {
                    supportedStyles.Add(DefaultTextStyle);
                    return supportedStyles;
                }

                foreach (FontInfo fi in _linesFontInfoColl)
                {
                    supportedStyles.Add(new TextStyle(fi, ForegroundColor));
                }

                return supportedStyles;
            }
        }

        #endregion


        /// <summary>
        /// Returns the bounds unchanged, so in-place editing uses the whole area even when
        /// rendering would reserve a barcode strip.
        /// </summary>
        public Rect GetEditAreaBounds(Rect bounds, Resolution targetDeviceResolution, 
            FlowDirection flowDir)
        {
            // Do not precalculate space for barcode
            return bounds;
        }
    }
}
