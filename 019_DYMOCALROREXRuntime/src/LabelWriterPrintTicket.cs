/*
 * Wraps a print queue's ticket and exposes LabelWriter settings (print density, print quality,
 * media type, roll selection and continuous mode) as typed enum properties backed by ticket XML.
 * Each constructor refreshes the queue and takes the user ticket, falling back to the default
 * ticket. It hands that ticket to the inherited initialisation, then applies the requested
 * settings. All but the first constructor end with CreateTicketFromXML once the properties are
 * set. Every getter and setter runs an XPath query against the inherited PrintTicketXml and reads
 * or rewrites the name attribute of the selected psf:Option, translating through paired static
 * mapping methods. Setters only edit an option that already exists and never add a feature.
 */
namespace DYMO.CALROREX.Runtime
{
    using Common;
    using System;
    using System.Printing;
    using System.Xml;

    /// <summary>
    /// Represents a Print Ticket for LabelWriter printers.
    /// </summary>
    /// <remarks>
    /// Extends the <see cref="BasePrintTicket"/> to include LabelWriter specific print ticket settings.
    /// </remarks>
    public class LabelWriterPrintTicket : BasePrintTicket
    {
        #region Constants

        /// <summary>
        /// Print Density option names
        /// </summary>
        private const string PrintDensityOptionLight = "ns0000:Option1";
        /// <summary>
        /// Density uses Option1 to Option4. The same strings reappear below for quality and media
        /// type, so an option name only has meaning together with the feature it sits under.
        /// </summary>
        private const string PrintDensityOptionMedium = "ns0000:Option2";
        private const string PrintDensityOptionNormal = "ns0000:Option3";
        private const string PrintDensityOptionDark = "ns0000:Option4";

        /// <summary>
        /// Print Quality option names
        /// </summary>
        private const string PrintQualityOptionText = "ns0000:Option1";
        /// <summary>
        /// Barcode is Option2 under DocumentPrintQuality, while Text shares the Option1 string with
        /// the lightest density.
        /// </summary>
        private const string PrintQualityOptionBarcode = "ns0000:Option2";

        /// <summary>
        /// Media Type option names
        /// </summary>
        private const string MediaTypeOptionDefault = "ns0000:Option1";
        private const string MediaTypeOptionDurable = "ns0000:Option2";

        /// <summary>
        /// Roll Selection option names
        /// </summary>
        private const string RollSelectionOptionAuto = "psk:AutoSelect";
        /// <summary>
        /// Auto uses the standard psk keyword, while the two rolls use printer-specific names.
        /// OptionLeft is also the name IsRollSelectionSupported looks for in the capabilities.
        /// </summary>
        private const string RollSelectionOptionLeftRoll = "ns0000:OptionLeft";
        private const string RollSelectionOptionRightRoll = "ns0000:OptionRight";

        /// <summary>
        /// A value indicating that the specified Option is disabled
        /// </summary>
        private const string OptionOff = "ns0000:OptionOFF";

        /// <summary>
        /// A value indicating that the specified Option is enabled
        /// </summary>
        private const string OptionOn = "ns0000:OptionON";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new <see cref="LabelWriterPrintTicket"/> instance from the print queue's current print ticket.
        /// </summary>
        /// <param name="printQueue">The print queue.</param>
        public LabelWriterPrintTicket(PrintQueue printQueue)
            : base(printQueue)
        {
            // Reloads the queue's properties before its tickets are read, so a recently changed
            // user or default ticket is picked up.
            PrintQueue.Refresh();
            // The user ticket wins, and the default ticket is used only when there is no user
            // ticket. This constructor applies no settings of its own and does not call
            // CreateTicketFromXML.
            PrintTicket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;
            InitPrintTicketAndCapabilitiesXml(this.PrintQueue, this.PrintTicket);
        }

        /// <summary>
        /// Constructs a new <see cref="LabelWriterPrintTicket"/> instance for the specified media.
        /// </summary>
        /// <param name="printQueue">The print queue.</param>
        /// <param name="paperName">The paper name.</param>
        /// <param name="paperOrientation">The paper orientation.</param>
        /// <param name="mediaType">The media type.</param>
        public LabelWriterPrintTicket(PrintQueue printQueue, string paperName, PaperOrientation paperOrientation, MediaType mediaType = MediaType.Default)
            : base(printQueue)
        {
            PrintQueue.Refresh();
            PrintTicket ticket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;
            // Orientation is put on the PrintTicket object before initialisation. The later
            // settings are written into the XML, and this class never edits orientation there.
            SetPaperOrientation(ticket, paperOrientation);
            // Must come before the property setters below: each of them queries PrintTicketXml,
            // and roll selection also queries PrintCapabilitiesXml.
            InitPrintTicketAndCapabilitiesXml(this.PrintQueue, ticket);
            SetPaperName(paperName, paperOrientation);
            // Setting a property here only edits an existing XML option in place. If the printer's
            // ticket lacks the feature, the value is dropped and only a trace line is written.
            MediaType = mediaType;

            // create a PrintTicket XML data to match the current properties
            CreateTicketFromXML();
        }

        /// <summary>
        /// Constructs a new <see cref="LabelWriterPrintTicket"/> for the specified paper name.
        /// </summary>
        /// <param name="printQueue">The print queue.</param>
        /// <param name="paperName">The paper name.</param>
        /// <param name="paperOrientation">The paper orientation.</param>
        /// <param name="printDensity">The print density.</param>
        /// <param name="printQuality">The print quality.</param>
        /// <param name="rollSelection">The roll selection.</param>
        /// <param name="mediaType">The media type.</param>
        public LabelWriterPrintTicket(PrintQueue printQueue,
            string paperName,
            PaperOrientation paperOrientation,
            PrintDensity printDensity,
            PrintQuality printQuality,
            RollSelection rollSelection,
            MediaType mediaType = MediaType.Default)
            : base(printQueue)
        {
            PrintQueue.Refresh();
            PrintTicket ticket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;
            SetPaperOrientation(ticket, paperOrientation);
            InitPrintTicketAndCapabilitiesXml(this.PrintQueue, ticket);
            SetPaperName(paperName, paperOrientation);
            // Roll selection is skipped silently when the capabilities list no left roll, so
            // reading RollSelection back then gives Auto.
            PrintDensity = printDensity;
            PrintQuality = printQuality;
            RollSelection = rollSelection;
            MediaType = mediaType;

            // create a PrintTicket XML data to match the current properties
            CreateTicketFromXML();
        }

        /// <summary>
        /// Constructs a new <see cref="LabelWriterPrintTicket"/> for the specified paper size.
        /// </summary>
        public LabelWriterPrintTicket(PrintQueue printQueue,
                                      double paperWidth,
                                      double paperHeight,
                                      PaperOrientation paperOrientation,
                                      PrintDensity printDensity,
                                      PrintQuality printQuality,
                                      RollSelection rollSelection,
                                      MediaType mediaType,
                                      bool continuousMode,
                                      string paperName = null)
           : base(printQueue)
        {
            PrintQueue.Refresh();
            PrintTicket ticket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;
            SetPaperOrientation(ticket, paperOrientation);
            InitPrintTicketAndCapabilitiesXml(this.PrintQueue, ticket);
            // Sizes the paper by explicit width and height rather than by name; paperName is
            // passed along and may be null.
            SetPaperSize(paperWidth, paperHeight, paperOrientation, paperName);
            PrintDensity = printDensity;
            PrintQuality = printQuality;
            RollSelection = rollSelection;
            // IsContinuousOption is declared in the base class; this class supplies the
            // continuous-mode get and set overrides near its end.
            IsContinuousOption = continuousMode;
            MediaType = mediaType;

            // create a PrintTicket XML data to match the current properties
            CreateTicketFromXML();
        }

        /// <summary>
        /// Constructs a new <see cref="LabelWriterPrintTicket"/> for the specified paper size and media type.
        /// </summary>
        public LabelWriterPrintTicket(PrintQueue printQueue,
                                      double paperWidth,
                                      double paperHeight,
                                      PaperOrientation paperOrientation,
                                      MediaType mediaType,
                                      bool continuousMode)
           : base(printQueue)
        {
            PrintQueue.Refresh();
            PrintTicket ticket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;
            SetPaperOrientation(ticket, paperOrientation);
            InitPrintTicketAndCapabilitiesXml(this.PrintQueue, ticket);
            // Same steps as the previous constructor, but density, quality and roll selection stay
            // as the queue's ticket has them.
            SetPaperSize(paperWidth, paperHeight, paperOrientation, null);
            IsContinuousOption = continuousMode;
            MediaType = mediaType;

            // create a PrintTicket XML data to match the current properties
            CreateTicketFromXML();
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the print density.
        /// </summary>
        public PrintDensity PrintDensity
        {
            // Each read re-queries the XML instead of caching, so the value tracks the current
            // ticket document.
            get { return GetPrintDensity(); }
            protected set { SetPrintDensity(value); }
        }

        /// <summary>
        /// Gets the print density.
        /// </summary>
        private PrintDensity GetPrintDensity()
        {
            // Normal is returned when the ticket has no DocumentPrintDensity option.
            PrintDensity printDensity = PrintDensity.Normal;

            XmlNode selectedFeature = PrintTicketXml.SelectSingleNode(
                "psf:PrintTicket/psf:Feature[@name='ns0000:DocumentPrintDensity']/psf:Option",
                PrintTicketNamespaceManager);

            if (selectedFeature != null)
            {
                // Assumes the option element carries a name attribute. An unrecognised name also
                // maps to Normal.
                printDensity = XmlOptionToPrintDensity(selectedFeature.Attributes["name"].Value);
            }

            return printDensity;
        }

        /// <summary>
        /// Sets the print density.
        /// </summary>
        /// <param name="printDensity">The print density.</param>
        private void SetPrintDensity(PrintDensity printDensity)
        {
            XmlNode selectedFeature = PrintTicketXml.SelectSingleNode(
                "psf:PrintTicket/psf:Feature[@name='ns0000:DocumentPrintDensity']/psf:Option",
                PrintTicketNamespaceManager
                );

            if (selectedFeature != null)
            {
                // Rewrites the selected option's name in place, so the existing element and its
                // position in the ticket are kept.
                selectedFeature.Attributes["name"].Value = PrintDensityToXmlOption(printDensity);
            }
            else
            {
                // A missing feature does not raise an error: the requested density is discarded
                // and only this trace line records it.
                System.Diagnostics.Trace.WriteLine(
                    "Unable to get DocumentPrintDensity feature from PrintTicket");
            }
        }

        /// <summary>
        /// Unknown strings fall through to Normal. For example, "ns0000:Option9" yields Normal, the
        /// same result as Option3.
        /// </summary>
        private static PrintDensity XmlOptionToPrintDensity(string value)
        {
            PrintDensity printDensity = PrintDensity.Normal;

            if (value == PrintDensityOptionLight)
            {
                printDensity = PrintDensity.Light;
            }
            else if (value == PrintDensityOptionMedium)
            {
                printDensity = PrintDensity.Medium;
            }
            else if (value == PrintDensityOptionNormal)
            {
                printDensity = PrintDensity.Normal;
            }
            else if (value == PrintDensityOptionDark)
            {
                printDensity = PrintDensity.Dark;
            }

            return printDensity;
        }

        /// <summary>
        /// Inverse of XmlOptionToPrintDensity. An enum value outside the four named cases yields an
        /// empty string, which SetPrintDensity then writes as the option name.
        /// </summary>
        private static string PrintDensityToXmlOption(PrintDensity value)
        {
            switch (value)
            {
                case PrintDensity.Light:
                    return PrintDensityOptionLight;
                case PrintDensity.Medium:
                    return PrintDensityOptionMedium;
                case PrintDensity.Normal:
                    return PrintDensityOptionNormal;
                case PrintDensity.Dark:
                    return PrintDensityOptionDark;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the print quality.
        /// </summary>
        public PrintQuality PrintQuality
        {
            get { return GetPrintQuality(); }
            protected set { SetPrintQuality(value); }
        }

        /// <summary>
        /// Gets the print quality.
        /// </summary>
        private PrintQuality GetPrintQuality()
        {
            // Text is the fallback both when the DocumentPrintQuality option is absent and when
            // its name is neither Option1 nor Option2.
            PrintQuality printQuality = PrintQuality.Text;

            XmlNode selectedFeature = PrintTicketXml.SelectSingleNode(
                "psf:PrintTicket/psf:Feature[@name='ns0000:DocumentPrintQuality']/psf:Option",
                PrintTicketNamespaceManager);

            if (selectedFeature != null)
            {
                printQuality = XmlOptionToPrintQuality(selectedFeature.Attributes["name"].Value);
            }

            return printQuality;
        }

        /// <summary>
        /// Sets the print quality.
        /// </summary>
        /// <param name="printQuality">The print quality.</param>
        private void SetPrintQuality(PrintQuality printQuality)
        {
            XmlNode selectedFeature = PrintTicketXml.SelectSingleNode(
                "psf:PrintTicket/psf:Feature[@name='ns0000:DocumentPrintQuality']/psf:Option",
                PrintTicketNamespaceManager
                );

            if (selectedFeature != null)
            {
                // Same in-place rewrite as for density; without the feature the quality is dropped
                // and traced.
                selectedFeature.Attributes["name"].Value = PrintQualityToXmlOption(printQuality);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine(
                    "Unable to get DocumentPrintQuality feature from PrintTicket");
            }
        }

        private static PrintQuality XmlOptionToPrintQuality(string value)
        {
            PrintQuality printQuality = PrintQuality.Text;

            if (value == PrintQualityOptionText)
            {
                printQuality = PrintQuality.Text;
            }
            else if (value == PrintQualityOptionBarcode)
            {
                printQuality = PrintQuality.Barcode;
            }

            return printQuality;
        }

        /// <summary>
        /// An undefined PrintQuality value maps to an empty option name.
        /// </summary>
        private static string PrintQualityToXmlOption(PrintQuality value)
        {
            switch (value)
            {
                case PrintQuality.Text:
                    return PrintQualityOptionText;
                case PrintQuality.Barcode:
                    return PrintQualityOptionBarcode;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the media type.
        /// </summary>
        public MediaType MediaType
        {
            get { return GetMediaType(); }
            protected set { SetMediaType(value); }
        }

        /// <summary>
        /// Gets the media type.
        /// </summary>
        private MediaType GetMediaType()
        {
            // PageMediaType is a standard psk feature, yet its option names here are the
            // printer-specific Option1 and Option2; any other name reads as Default.
            MediaType mediaType = MediaType.Default;

            XmlNode selectedFeature = PrintTicketXml.SelectSingleNode(
                "psf:PrintTicket/psf:Feature[@name='psk:PageMediaType']/psf:Option",
                PrintTicketNamespaceManager);

            if (selectedFeature != null)
            {
                mediaType = XmlOptionToMediaType(selectedFeature.Attributes["name"].Value);
            }

            return mediaType;
        }

        /// <summary>
        /// Sets the media type.
        /// </summary>
        /// <param name="mediaType">The media type.</param>
        private void SetMediaType(MediaType mediaType)
        {
            XmlNode selectedFeature = PrintTicketXml.SelectSingleNode(
                "psf:PrintTicket/psf:Feature[@name='psk:PageMediaType']/psf:Option",
                PrintTicketNamespaceManager
                );

            if (selectedFeature != null)
            {
                selectedFeature.Attributes["name"].Value = MediaTypeToXmlOption(mediaType);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine(
                    "Unable to get PageMediaType feature from PrintTicket");
            }
        }

        private static MediaType XmlOptionToMediaType(string value)
        {
            MediaType mediaType = MediaType.Default;

            if (value == MediaTypeOptionDefault)
            {
                mediaType = MediaType.Default;
            }
            else if (value == MediaTypeOptionDurable)
            {
                mediaType = MediaType.Durable;
            }

            return mediaType;
        }

        /// <summary>
        /// An undefined MediaType value maps to an empty string.
        /// </summary>
        private static string MediaTypeToXmlOption(MediaType value)
        {
            switch (value)
            {
                case MediaType.Default:
                    return MediaTypeOptionDefault;
                case MediaType.Durable:
                    return MediaTypeOptionDurable;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the roll selection.
        /// </summary>
        public RollSelection RollSelection
        {
            get { return GetRollSelection(); }
            protected set { SetRollSelection(value); }
        }

        /// <summary>
        /// Gets the roll selection.
        /// </summary>
        private RollSelection GetRollSelection()
        {
            // Auto is returned when the printer's capabilities have no left roll or when the
            // ticket lacks a JobInputBin option.
            Common.RollSelection rollSelection = Common.RollSelection.Auto;

            if (IsRollSelectionSupported)
            {
                XmlNode selectedFeature = PrintTicketXml.SelectSingleNode(
                    "psf:PrintTicket/psf:Feature[@name='psk:JobInputBin']/psf:Option",
                    PrintTicketNamespaceManager);

                if (selectedFeature != null)
                {
                    rollSelection = XmlOptionToRollSelection(selectedFeature.Attributes["name"].Value);
                }
            }

            return rollSelection;
        }

        /// <summary>
        /// Sets the roll selection.
        /// </summary>
        /// <param name="rollSelection">The roll selection.</param>
        private void SetRollSelection(RollSelection rollSelection)
        {
            // Without the capability the call does nothing, not even a trace message, unlike the
            // other setters.
            if (IsRollSelectionSupported)
            {
                XmlNode selectedFeature = PrintTicketXml.SelectSingleNode(
                    "psf:PrintTicket/psf:Feature[@name='psk:JobInputBin']/psf:Option",
                    PrintTicketNamespaceManager
                    );

                if (selectedFeature != null)
                {
                    selectedFeature.Attributes["name"].Value = RollSelectionToXmlOption(rollSelection);

                }
                else
                {
                    System.Diagnostics.Trace.WriteLine(
                        "Unable to get JobInputBin feature from PrintTicket");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether roll selection is supported.
        /// </summary>
        public bool IsRollSelectionSupported
        {
            get
            {
                // Only the left-roll option is checked, so capabilities listing a right roll alone
                // count as unsupported. The capabilities XML is queried again on each call.
                bool isLeftRollSupported =
                        (PrintCapabilitiesXml.SelectSingleNode("psf:PrintCapabilities/psf:Feature[@name='psk:JobInputBin']/psf:Option[@name='ns0000:OptionLeft']", PrintCapabilitiesNamespaceManager) != null);
                return isLeftRollSupported;
            }
        }

        /// <summary>
        /// psk:AutoSelect and any unknown name both map to Auto.
        /// </summary>
        private static RollSelection XmlOptionToRollSelection(string value)
        {
            RollSelection rollSelection = RollSelection.Auto;

            if (value == RollSelectionOptionAuto)
            {
                rollSelection = RollSelection.Auto;
            }
            else if (value == RollSelectionOptionLeftRoll)
            {
                rollSelection = RollSelection.Left;
            }
            else if (value == RollSelectionOptionRightRoll)
            {
                rollSelection = RollSelection.Right;
            }

            return rollSelection;
        }

        /// <summary>
        /// An undefined RollSelection value maps to an empty string.
        /// </summary>
        private static string RollSelectionToXmlOption(RollSelection value)
        {
            switch (value)
            {
                case RollSelection.Auto:
                    return RollSelectionOptionAuto;
                case RollSelection.Left:
                    return RollSelectionOptionLeftRoll;
                case RollSelection.Right:
                    return RollSelectionOptionRightRoll;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Any value other than Portrait, including undefined ones, becomes Landscape.
        /// </summary>
        private static void SetPaperOrientation(PrintTicket printTicket, PaperOrientation paperOrientation)
        {
            if (paperOrientation == PaperOrientation.Portrait)
            {
                printTicket.PageOrientation = PageOrientation.Portrait;
            }
            else
            {
                printTicket.PageOrientation = PageOrientation.Landscape;
            }
        }

        #endregion Properties

        #region PrintTicket Specific Methods
        /// <summary>
        /// Only OptionON maps to true; OptionOFF and any other name give false.
        /// </summary>
        private static bool XmlOptionToBool(string value)
        {
            bool boolValue = false;

            if (value == OptionOff)
            {
                boolValue = false;
            }
            else if (value == OptionOn)
            {
                boolValue = true;
            }

            return boolValue;
        }

        /// <summary>
        /// Produces exactly the two strings XmlOptionToBool recognises, so a bool survives a write
        /// followed by a read.
        /// </summary>
        private static string BoolToXmlOption(bool value)
        {
            if (value == false)
            {
                return OptionOff;
            }

            return OptionOn;
        }

        #endregion

        #region BasePrintTicket Overrides

        /// <summary>
        /// Continuous mode reads as false when the ticket has no DocumentContinuousMode option.
        /// </summary>
        protected override bool GetIsContinuousOption()
        {
            bool continuousMode = false;

            XmlNode selectedFeature = PrintTicketXml.SelectSingleNode(
                "psf:PrintTicket/psf:Feature[@name='ns0000:DocumentContinuousMode']/psf:Option",
                PrintTicketNamespaceManager);

            if (selectedFeature != null)
            {
                continuousMode = XmlOptionToBool(selectedFeature.Attributes["name"].Value);
            }

            return continuousMode;
        }

        protected override void SetIsContinuousOption(bool value)
        {
            XmlNode selectedFeature = PrintTicketXml.SelectSingleNode(
                "psf:PrintTicket/psf:Feature[@name='ns0000:DocumentContinuousMode']/psf:Option",
                PrintTicketNamespaceManager
            );

            if (selectedFeature != null)
            {
                // Rewrites the existing option's name and never creates the feature. A ticket
                // without it therefore keeps reading as false through the getter.
                selectedFeature.Attributes["name"].Value = BoolToXmlOption(value);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine(
                    "Unable to get DocumentContinuousMode feature from PrintTicket");
            }
        }

        #endregion BasePrintTicket Overrides

    }
}
