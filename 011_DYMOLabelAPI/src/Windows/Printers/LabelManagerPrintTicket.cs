/*
 * Exposes tape width, cut mode, label alignment, cassette colour and the continuous-paper flag of
 * a label printer's print ticket as typed properties. Each getter runs an XPath query to the first
 * Option under a feature in PrintTicketXml and maps its name attribute to an enum or bool. When
 * the node is missing or the name is unknown, the getter logs and falls back to a fixed default.
 * Each setter maps the value back to an option name, rewrites that attribute in place and then
 * calls UpdatePrintTicket. The constructor looks up the tape's media size in PrintCapabilitiesXml
 * and passes the tape width and the label's print length to SetPaperSize.
 */
using System.Collections.Generic;

namespace DYMO.LabelAPI.Windows.Printers
{
    /// <summary>
    /// PrintTicket for DYMO LabelManager printers
    /// </summary>
    internal class LabelManagerPrintTicket : BasePrintTicket
    {
        #region Constants

        #region Tape Width

        /// <summary>
        /// The ticket's option names are compared with these as literal strings, so the ns0000
        /// prefix and the letter case must match the ticket's text exactly.
        /// </summary>
        private const string WIDTH_OPTION_6MM = "ns0000:Option6mm";
        private const string WIDTH_OPTION_9Mm = "ns0000:Option9mm";
        private const string WIDTH_OPTION_12MM = "ns0000:Option12mm";
        /// <summary>
        /// ETapeWidth.tw19mm maps to the "Option18mm" option name in both directions, so this
        /// constant and the 19mm enum value must be changed together.
        /// </summary>
        private const string WIDTH_OPTION_19MM = "ns0000:Option18mm";
        private const string WIDTH_OPTION_24MM = "ns0000:Option24mm";

        #endregion

        #region Cut Mode

        /// <summary>
        /// CUT_OPTION_AUTO is also the option that IsAutoCutSupported looks for in the
        /// capabilities, so renaming it changes that check as well as the mapping.
        /// </summary>
        private const string CUT_OPTION_AUTO = "ns0000:CutAtPageEnd";
        private const string CUT_OPTION_MARKS = "ns0000:ChainMarksAtPageEnd";

        #endregion

        #region Tape Alignment

        /// <summary>
        /// These three names round-trip with ETapeAlignment.Left, Center and Right through the two
        /// alignment converters below.
        /// </summary>
        private const string TAPE_ALIGN_LEFT = "ns0000:LeftAligned";
        private const string TAPE_ALIGN_CENTER = "ns0000:Centered";
        private const string TAPE_ALIGN_RIGHT = "ns0000:RightAligned";

        #endregion

        #region Tape Color

        /// <summary>
        /// There are thirteen cassette colours here, and a colour only round-trips if it appears in
        /// both XmlOptionToTapeColor and TapeColorToXmlOption.
        /// </summary>
        private const string COLOR_OPTION_BLACK_ON_WHITE = "ns0000:BlackOnWhite";
        private const string COLOR_OPTION_BLACK_ON_BLUE = "ns0000:BlackOnBlue";
        private const string COLOR_OPTION_BLACK_ON_RED = "ns0000:BlackOnRed";
        private const string COLOR_OPTION_BLACK_ON_SILVER = "ns0000:BlackOnSilver";
        private const string COLOR_OPTION_BLACK_ON_YELLOW = "ns0000:BlackOnYellow";
        private const string COLOR_OPTION_BLACK_ON_GOLD = "ns0000:BlackOnGold";
        private const string COLOR_OPTION_BLACK_ON_GREEN = "ns0000:BlackOnGreen";
        private const string COLOR_OPTION_BLACK_ON_FLUORESCENT_GREEN = "ns0000:BlackOnFluorescentGreen";
        private const string COLOR_OPTION_BLACK_ON_FLUORESCENT_RED = "ns0000:BlackOnFluorescentRed";
        private const string COLOR_OPTION_WHITE_ON_CLEAR = "ns0000:WhiteOnClear";
        private const string COLOR_OPTION_WHITE_ON_BLACK = "ns0000:WhiteOnBlack";
        private const string COLOR_OPTION_BLUE_ON_WHITE = "ns0000:BlueOnWhite";
        private const string COLOR_OPTION_RED_ON_WHITE = "ns0000:RedOnWhite";

        #endregion

        #endregion

        #region Tape Width

        /// <summary>
        /// Nothing is cached: each get and set queries PrintTicketXml again, so a read after a
        /// write reflects whatever the XML currently holds.
        /// </summary>
        public ETapeWidth TapeWidth
        {
            get => GetTapeWidth();
            set => SetTapeWidth(value);
        }

        /// <summary>
        /// The result is tw19mm when the feature is absent, and XmlOptionToTapeWidth also gives
        /// tw19mm for an unknown name, so tw19mm alone cannot tell a real 19 mm tape from a missing
        /// or unrecognised setting.
        /// </summary>
        private ETapeWidth GetTapeWidth()
        {
            ETapeWidth tapeWitdh = ETapeWidth.tw19mm;

            // Only the first Option under the feature is read, and its name attribute carries the
            // selected width.
            System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentLabelWidth']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
                tapeWitdh = XmlOptionToTapeWidth(node.Attributes["name"].Value);
            else
                CrossPlatform.Common.DYMOLog.Info("GetTapeWidth(): Unable to get DocumentLabelWidth feature from PrintTicket");

            return tapeWitdh;
        }

        /// <summary>
        /// The selected option is changed by renaming the existing node rather than by adding one;
        /// when the feature is absent, this method only writes a log entry and leaves the ticket
        /// untouched.
        /// </summary>
        private void SetTapeWidth(ETapeWidth tapeWidth)
        {
            System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentLabelWidth']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
            {
                node.Attributes["name"].Value = TapeWidthToXmlOption(tapeWidth);
                // UpdatePrintTicket runs only after the attribute has been edited, so it sees the
                // new width; a set that finds no node never reaches it.
                UpdatePrintTicket();
            }
            else
                CrossPlatform.Common.DYMOLog.Info("SetTapeWidth(): Unable to get DocumentLabelWidth feature from PrintTicket");
        }

        /// <summary>
        /// The name is matched exactly against each width constant in turn. For example,
        /// "ns0000:Option18mm" gives tw19mm, while "ns0000:Option18MM" misses every branch, is
        /// logged, and also ends as tw19mm.
        /// </summary>
        private ETapeWidth XmlOptionToTapeWidth(string value)
        {
            ETapeWidth piTapeWidth = ETapeWidth.tw19mm;
            if (value == WIDTH_OPTION_6MM)
                piTapeWidth = ETapeWidth.tw6mm;
            else if (value == WIDTH_OPTION_9Mm)
                piTapeWidth = ETapeWidth.tw9mm;
            else if (value == WIDTH_OPTION_12MM)
                piTapeWidth = ETapeWidth.tw12mm;
            else if (value == WIDTH_OPTION_19MM)
                piTapeWidth = ETapeWidth.tw19mm;
            else if (value == WIDTH_OPTION_24MM)
                piTapeWidth = ETapeWidth.tw24mm;
            else
                CrossPlatform.Common.DYMOLog.Info($"XmlOptionToTapeWidth(): unknown value: '{value}'");

            return piTapeWidth;
        }

        /// <summary>
        /// This is the inverse of XmlOptionToTapeWidth, and any enum value without a case returns
        /// string.Empty, which SetTapeWidth then writes as the option name.
        /// </summary>
        private string TapeWidthToXmlOption(ETapeWidth value)
        {
            switch (value)
            {
                case ETapeWidth.tw6mm:
                    return WIDTH_OPTION_6MM;
                case ETapeWidth.tw9mm:
                    return WIDTH_OPTION_9Mm;
                case ETapeWidth.tw12mm:
                    return WIDTH_OPTION_12MM;
                case ETapeWidth.tw19mm:
                    return WIDTH_OPTION_19MM;
                case ETapeWidth.tw24mm:
                    return WIDTH_OPTION_24MM;
                default:
                    return string.Empty;
            }
        }

        #endregion

        #region Cut Mode

        public LabelAPI.NativeLibraries.Common.ECutOption CutOption
        {
            get => GetTapeCutMode();
            set => SetTapeCutMode(value);
        }

        /// <summary>
        /// When the capabilities do not list auto-cut, the ticket is not read at all and coCut is
        /// returned.
        /// </summary>
        private LabelAPI.NativeLibraries.Common.ECutOption GetTapeCutMode()
        {
            LabelAPI.NativeLibraries.Common.ECutOption tapeCutMode = LabelAPI.NativeLibraries.Common.ECutOption.coCut;

            if (IsAutoCutSupported)
            {
                System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobCutOptions']/psf:Option", PrintTicketNamespaceManager);
                if (node != null)
                    tapeCutMode = XmlOptionToTapeCutMode(node.Attributes["name"].Value);
                else
                    CrossPlatform.Common.DYMOLog.Info("GetTapeCutMode(): Unable to get JobCutOptions feature from PrintTicket");
            }

            return tapeCutMode;
        }

        /// <summary>
        /// When IsAutoCutSupported is false, this method does nothing and logs nothing, so setting
        /// coChainMarks on such a printer is dropped and the getter still reports coCut.
        /// </summary>
        private void SetTapeCutMode(LabelAPI.NativeLibraries.Common.ECutOption cutOption)
        {
            if (IsAutoCutSupported)
            {
                System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobCutOptions']/psf:Option", PrintTicketNamespaceManager);
                if (node != null)
                {
                    node.Attributes["name"].Value = TapeCutToXmlOption(cutOption);
                    UpdatePrintTicket();
                }
                else
                    CrossPlatform.Common.DYMOLog.Info("SetTapeCutMode(): Unable to get JobCutOptions feature from PrintTicket");
            }
        }

        /// <summary>
        /// CutAtPageEnd maps to coCut and ChainMarksAtPageEnd maps to coChainMarks. Any other name
        /// is logged and treated as coCut, the same value the getter returns without auto-cut
        /// support.
        /// </summary>
        private LabelAPI.NativeLibraries.Common.ECutOption XmlOptionToTapeCutMode(string value)
        {
            LabelAPI.NativeLibraries.Common.ECutOption piCutMode = LabelAPI.NativeLibraries.Common.ECutOption.coCut;

            switch (value)
            {
                case CUT_OPTION_AUTO:
                    piCutMode = LabelAPI.NativeLibraries.Common.ECutOption.coCut;
                    break;
                case CUT_OPTION_MARKS:
                    piCutMode = LabelAPI.NativeLibraries.Common.ECutOption.coChainMarks;
                    break;
                default:
                    CrossPlatform.Common.DYMOLog.Info($"XmlOptionToTapeCutMode: unknown value: '{value}'");
                    break;
            }
            return piCutMode;
        }

        /// <summary>
        /// This is the inverse of XmlOptionToTapeCutMode, and cut options other than coCut and
        /// coChainMarks return string.Empty.
        /// </summary>
        private string TapeCutToXmlOption(LabelAPI.NativeLibraries.Common.ECutOption value)
        {
            switch (value)
            {
                case LabelAPI.NativeLibraries.Common.ECutOption.coCut:
                    return CUT_OPTION_AUTO;
                case LabelAPI.NativeLibraries.Common.ECutOption.coChainMarks:
                    return CUT_OPTION_MARKS;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// This is true only when PrintCapabilities lists a JobCutOptions option named exactly
        /// CUT_OPTION_AUTO. It is re-evaluated on every access, so each cut-mode get or set queries
        /// the capabilities XML once before it touches the ticket.
        /// </summary>
        private bool IsAutoCutSupported => PrintCapabilitiesXml.SelectSingleNode($"psf:PrintCapabilities/psf:Feature[@name='ns0000:JobCutOptions']/psf:Option[@name='{CUT_OPTION_AUTO}']", PrintCapabilitiesNamespaceManager) != null;

        #endregion

        #region Label Alignment

        public LabelAPI.NativeLibraries.Common.ETapeAlignment TapeAlignment
        {
            get => GetTapeAlignment();
            set => SetTapeAlignment(value);
        }

        /// <summary>
        /// A missing JobLabelAlignment feature yields Center, the same fallback
        /// XmlOptionToTapeAlignment uses for unknown names.
        /// </summary>
        private LabelAPI.NativeLibraries.Common.ETapeAlignment GetTapeAlignment()
        {
            LabelAPI.NativeLibraries.Common.ETapeAlignment tapeAlignment = LabelAPI.NativeLibraries.Common.ETapeAlignment.Center;

            System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobLabelAlignment']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
                tapeAlignment = XmlOptionToTapeAlignment(node.Attributes["name"].Value);
            else
                CrossPlatform.Common.DYMOLog.Info("GetLabelAlignment(): Unable to get JobLabelAlignment feature from PrintTicket");

            return tapeAlignment;
        }

        /// <summary>
        /// This follows the same pattern as SetTapeWidth: rename the first Option of
        /// JobLabelAlignment, then call UpdatePrintTicket, or only log if the feature is absent.
        /// </summary>
        private void SetTapeAlignment(LabelAPI.NativeLibraries.Common.ETapeAlignment labelAlignment)
        {
            System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobLabelAlignment']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
            {
                node.Attributes["name"].Value = TapeAlignmentToXmlOption(labelAlignment);
                UpdatePrintTicket();
            }
            else
                CrossPlatform.Common.DYMOLog.Info("SetLabelAlignment(): Unable to get JobLabelAlignment feature from PrintTicket");
        }

        /// <summary>
        /// For example, "ns0000:RightAligned" gives Right, while an unrecognised name such as
        /// "ns0000:Justified" is logged and yields Center.
        /// </summary>
        private LabelAPI.NativeLibraries.Common.ETapeAlignment XmlOptionToTapeAlignment(string value)
        {
            LabelAPI.NativeLibraries.Common.ETapeAlignment piLabelAlignment = LabelAPI.NativeLibraries.Common.ETapeAlignment.Center;

            if (value == TAPE_ALIGN_LEFT)
                piLabelAlignment = LabelAPI.NativeLibraries.Common.ETapeAlignment.Left;
            else if (value == TAPE_ALIGN_CENTER)
                piLabelAlignment = LabelAPI.NativeLibraries.Common.ETapeAlignment.Center;
            else if (value == TAPE_ALIGN_RIGHT)
                piLabelAlignment = LabelAPI.NativeLibraries.Common.ETapeAlignment.Right;
            else
                CrossPlatform.Common.DYMOLog.Info($"XmlOptionToLabelAlignment: unknown value: '{value}'");

            return piLabelAlignment;
        }

        /// <summary>
        /// Alignment values other than Left, Center and Right return string.Empty.
        /// </summary>
        private string TapeAlignmentToXmlOption(LabelAPI.NativeLibraries.Common.ETapeAlignment value)
        {
            switch (value)
            {
                case LabelAPI.NativeLibraries.Common.ETapeAlignment.Left:
                    return TAPE_ALIGN_LEFT;
                case LabelAPI.NativeLibraries.Common.ETapeAlignment.Center:
                    return TAPE_ALIGN_CENTER;
                case LabelAPI.NativeLibraries.Common.ETapeAlignment.Right:
                    return TAPE_ALIGN_RIGHT;
                default:
                    return string.Empty;
            }
        }

        #endregion

        #region Cassette Color

        public LabelAPI.NativeLibraries.Common.ETapeColor TapeColor
        {
            get => GetTapeColor();
            set => SetTapeColor(value);
        }

        /// <summary>
        /// A missing DocumentTapeCassetteColor feature yields BlackOnWhite.
        /// </summary>
        private LabelAPI.NativeLibraries.Common.ETapeColor GetTapeColor()
        {
            LabelAPI.NativeLibraries.Common.ETapeColor tapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnWhite;

            System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentTapeCassetteColor']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
                tapeColor = XmlOptionToTapeColor(node.Attributes["name"].Value);
            else
                CrossPlatform.Common.DYMOLog.Info("GetTapeCasetteColor(): Unable to get DocumentTapeCassetteColor feature from PrintTicket");

            return tapeColor;
        }

        /// <summary>
        /// This follows the same pattern as the other setters: rename the first Option of
        /// DocumentTapeCassetteColor, then call UpdatePrintTicket, or only log when the feature is
        /// absent.
        /// </summary>
        private void SetTapeColor(LabelAPI.NativeLibraries.Common.ETapeColor tapeColor)
        {
            System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentTapeCassetteColor']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
            {
                node.Attributes["name"].Value = TapeColorToXmlOption(tapeColor);
                UpdatePrintTicket();
            }
            else
                CrossPlatform.Common.DYMOLog.Info("SetTapeCasetteColor(): Unable to get DocumentTapeCassetteColor feature from PrintTicket");
        }

        /// <summary>
        /// The name is compared exactly against each colour constant in turn. For example,
        /// "ns0000:WhiteOnBlack" gives WhiteOnBlack, while an unrecognised name is logged and
        /// yields BlackOnWhite, the same value as a missing feature.
        /// </summary>
        private LabelAPI.NativeLibraries.Common.ETapeColor XmlOptionToTapeColor(string value)
        {
            LabelAPI.NativeLibraries.Common.ETapeColor piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnWhite;
            if (value == COLOR_OPTION_BLACK_ON_WHITE)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnWhite;
            else if (value == COLOR_OPTION_BLACK_ON_BLUE)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnBlue;
            else if (value == COLOR_OPTION_BLACK_ON_RED)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnRed;
            else if (value == COLOR_OPTION_BLACK_ON_SILVER)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnSilver;
            else if (value == COLOR_OPTION_BLACK_ON_YELLOW)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnYellow;
            else if (value == COLOR_OPTION_BLACK_ON_GOLD)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnGold;
            else if (value == COLOR_OPTION_BLACK_ON_GREEN)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnGreen;
            else if (value == COLOR_OPTION_BLACK_ON_FLUORESCENT_GREEN)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnFluorescentGreen;
            else if (value == COLOR_OPTION_BLACK_ON_FLUORESCENT_RED)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnFluorescentRed;
            else if (value == COLOR_OPTION_WHITE_ON_CLEAR)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.WhiteOnClear;
            else if (value == COLOR_OPTION_WHITE_ON_BLACK)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.WhiteOnBlack;
            else if (value == COLOR_OPTION_BLUE_ON_WHITE)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.BlueOnWhite;
            else if (value == COLOR_OPTION_RED_ON_WHITE)
                piTapeColor = LabelAPI.NativeLibraries.Common.ETapeColor.RedOnWhite;
            else
                CrossPlatform.Common.DYMOLog.Info($"XmlOptionToTapeCasetteColor(): unknown value: '{value}'");

            return piTapeColor;
        }

        /// <summary>
        /// This is the inverse of XmlOptionToTapeColor, covering the same thirteen colours; any
        /// other value returns string.Empty.
        /// </summary>
        private string TapeColorToXmlOption(LabelAPI.NativeLibraries.Common.ETapeColor value)
        {
            switch (value)
            {
                case LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnWhite:
                    return COLOR_OPTION_BLACK_ON_WHITE;
                case LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnBlue:
                    return COLOR_OPTION_BLACK_ON_BLUE;
                case LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnRed:
                    return COLOR_OPTION_BLACK_ON_RED;
                case LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnSilver:
                    return COLOR_OPTION_BLACK_ON_SILVER;
                case LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnYellow:
                    return COLOR_OPTION_BLACK_ON_YELLOW;
                case LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnGold:
                    return COLOR_OPTION_BLACK_ON_GOLD;
                case LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnGreen:
                    return COLOR_OPTION_BLACK_ON_GREEN;
                case LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnFluorescentGreen:
                    return COLOR_OPTION_BLACK_ON_FLUORESCENT_GREEN;
                case LabelAPI.NativeLibraries.Common.ETapeColor.BlackOnFluorescentRed:
                    return COLOR_OPTION_BLACK_ON_FLUORESCENT_RED;
                case LabelAPI.NativeLibraries.Common.ETapeColor.WhiteOnClear:
                    return COLOR_OPTION_WHITE_ON_CLEAR;
                case LabelAPI.NativeLibraries.Common.ETapeColor.WhiteOnBlack:
                    return COLOR_OPTION_WHITE_ON_BLACK;
                case LabelAPI.NativeLibraries.Common.ETapeColor.BlueOnWhite:
                    return COLOR_OPTION_BLUE_ON_WHITE;
                case LabelAPI.NativeLibraries.Common.ETapeColor.RedOnWhite:
                    return COLOR_OPTION_RED_ON_WHITE;
                default:
                    return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// This overrides the base hook for the continuous-paper flag by reading the
        /// JobContinuousPaper feature. A missing feature and an unknown option name both give
        /// false.
        /// </summary>
        protected override bool GetIsContinuousOption()
        {
            bool piContinuous = false;

            System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobContinuousPaper']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
                piContinuous = XmlOptionToContinuousPaper(node.Attributes["name"].Value);
            else
                CrossPlatform.Common.DYMOLog.Info("GetIsContinuousOption(): Unable to get JobContinuousPaper feature from PrintTicket");

            return piContinuous;
        }

        /// <summary>
        /// The override writes the continuous flag by renaming the first JobContinuousPaper option
        /// and then calling UpdatePrintTicket; without the feature it only logs.
        /// </summary>
        protected override void SetIsContinuousOption(bool value)
        {
            System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobContinuousPaper']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
            {
                node.Attributes["name"].Value = ContinuousPaperToXmlOption(value);
                UpdatePrintTicket();
            }
            else
                CrossPlatform.Common.DYMOLog.Info("SetLabelAlignment(): Unable to get JobContinuousPaper feature from PrintTicket");
        }

        /// <summary>
        /// CONT_OPTION_ON reads as true and CONT_OPTION_OFF as false, and any other name is logged
        /// and read as false.
        /// </summary>
        private bool XmlOptionToContinuousPaper(string value)
        {
            bool piContinuous = false;

            if (value == CONT_OPTION_ON)
                piContinuous = true;
            else if (value == CONT_OPTION_OFF)
                piContinuous = false;
            else
                CrossPlatform.Common.DYMOLog.Info($"XmlOptionToContinuousPaper: unknown value: '{value}'");

            return piContinuous;
        }

        /// <summary>
        /// Every bool has a mapping here, so unlike the enum converters in this class, this one
        /// cannot return an empty name.
        /// </summary>
        private string ContinuousPaperToXmlOption(bool value)
        {
            if (!value)
                return CONT_OPTION_OFF;

            return CONT_OPTION_ON;
        }

        /// <summary>
        /// The base constructor runs before this body, and the body relies on PrintCapabilitiesXml
        /// already being queryable when GetTapeMetricsPaperInfo runs.
        /// </summary>
        public LabelManagerPrintTicket(System.Printing.PrintQueue printQueue, LabelAPI.Interfaces.ILabel<LabelAPI.Interfaces.ILayoutManager> label)
            : base(printQueue)
        {
            // This returns null when the capabilities lack the matching size; the paper size is
            // then left unset.
            PaperSizeInfo tapePaperSizeInfo = GetTapeMetricsPaperInfo(((label.PaperInfo as LabelAPI.Interfaces.IContinuousPaperInfo).TapeWidth));

            int printAreaSize;

            // Portrait takes the label width as the length along the tape, and any other
            // orientation takes the height. The length is converted from inches with a Resolution
            // of MICRONS_PER_INCH, and the int cast drops any fraction.
            if (label.Orientation == ELabelOrientation.Portrait)
                printAreaSize = (int)label.LabelSize.Width.ToPixelFromInches(new Resolution(MICRONS_PER_INCH));
            else
                printAreaSize = (int)label.LabelSize.Height.ToPixelFromInches(new Resolution(MICRONS_PER_INCH));

            // The width passed on comes from the capabilities' media size, not from the label,
            // while the length comes from the label itself.
            if (tapePaperSizeInfo != null)
                SetPaperSize(label.PaperInfo.Name, label.RollOrientation(), tapePaperSizeInfo.Width, printAreaSize);
            else
                CrossPlatform.Common.DYMOLog.Info("LabelManagerPrintTicket(): Unable to get paper size for the tape width from print capabilities");
        }

        /// <summary>
        /// A new empty list is returned on every call, so this ticket offers no supported paper
        /// sizes through this hook.
        /// </summary>
        protected override List<PaperSizeInfo> GetSupportedPaperSizes()
        {
            return new List<PaperSizeInfo>();
        }

        /// <summary>
        /// The method finds the PageMediaSize option whose name TapeWidthToPaperMetricsOption gives
        /// for the tape. It then requires the MediaSizeWidth, MediaSizeHeight and DisplayName
        /// values all to be present, and logs and returns null if any of them is missing or the
        /// option itself is absent.
        /// </summary>
        private PaperSizeInfo GetTapeMetricsPaperInfo(ETapeWidth tapeWidth)
        {
            System.Xml.XmlNode paperMediaSizeNode;
            paperMediaSizeNode = PrintCapabilitiesXml.SelectSingleNode($"psf:PrintCapabilities/psf:Feature[@name='psk:PageMediaSize']/psf:Option[@name='{TapeWidthToPaperMetricsOption(tapeWidth)}']", PrintCapabilitiesNamespaceManager);
            if (paperMediaSizeNode != null)
            {
                System.Xml.XmlNode node1;
                System.Xml.XmlNode node2;
                System.Xml.XmlNode node3;

                node1 = paperMediaSizeNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeWidth']/psf:Value", PrintCapabilitiesNamespaceManager);
                node2 = paperMediaSizeNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeHeight']/psf:Value", PrintCapabilitiesNamespaceManager);
                node3 = paperMediaSizeNode.SelectSingleNode("psf:Property[@name='psk:DisplayName']/psf:Value", PrintCapabilitiesNamespaceManager);

                if (node1 != null && node2 != null && node3 != null)
                {
                    string paperName = paperMediaSizeNode.Attributes["name"].Value;
                    string displayName = node3.InnerText;
                    // int.Parse throws a FormatException or OverflowException if a capability
                    // value is not a plain integer that fits in int, and the exception propagates
                    // out of the constructor.
                    int width = int.Parse(node1.InnerText);
                    int height = int.Parse(node2.InnerText);
                    return new PaperSizeInfo(paperName, displayName, width, height);
                }
                else
                    CrossPlatform.Common.DYMOLog.Info("TapePrintTicket.GetTapeMetricsPaperInfo(): Unable to retrive MediaSizeWidth or MediaSizeHeight or DisplayName from print capabilities xml");

            }
            else
                CrossPlatform.Common.DYMOLog.Info("GetTapeMetricsPaperInfo(): Unable to retrive paper for the corresponded tape width feature from print capabilities xml");

            return null;
        }

        /// <summary>
        /// tw19mm maps to the _18mmLabel media option, matching the Option18mm naming used for the
        /// 19 mm ticket option. Widths outside the five cases return an empty name.
        /// </summary>
        string TapeWidthToPaperMetricsOption(ETapeWidth tapeWidth)
        {
            switch (tapeWidth)
            {
                case ETapeWidth.tw6mm:
                    return "ns0000:_6mmLabel";
                case ETapeWidth.tw9mm:
                    return "ns0000:_9mmLabel";
                case ETapeWidth.tw12mm:
                    return "ns0000:_12mmLabel";
                case ETapeWidth.tw19mm:
                    return "ns0000:_18mmLabel";
                case ETapeWidth.tw24mm:
                    return "ns0000:_24mmLabel";

                default:
                    return "";
            }
        }



    }
}
