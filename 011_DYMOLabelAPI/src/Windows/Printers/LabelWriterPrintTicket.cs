/*
 * Reads and writes the LabelWriter driver's print ticket features by finding each feature's option
 * in the print ticket XML held by the base class and swapping its option name. Each typed property
 * maps enum values to option names and back through GetOption and SetOption. A setter that finds
 * its feature rewrites the XML and then calls UpdatePrintTicket, so every assignment takes effect
 * at once. Roll selection is first checked against the print capabilities XML, and the constructor
 * fixes the paper size from the label. The paper sizes the driver offers come from the
 * capabilities' media size options.
 */
using System.Collections.Generic;
using DYMO.LabelAPI.PortablePrinterDriver;

namespace DYMO.LabelAPI.Windows
{
    /// <summary>
    /// Media of a LabelWriter print ticket: plain labels or durable labels.
    /// </summary>
    internal enum EMediaType
    {
        LABEL,
        DURABLE
    }
}

namespace DYMO.LabelAPI.Windows.Printers
{
    /// <summary>
    /// PrintTicket for DYMO LabelWriter printers: media type, print quality, density, roll and
    /// continuous mode are the driver's features, the paper the label's paper.
    /// </summary>
    internal class LabelWriterPrintTicket : BasePrintTicket
    {
        #region Constants

        /// <summary>
        /// Density, quality and media reuse the same option names; only the feature name passed
        /// with them tells them apart.
        /// </summary>
        private const string DENSITY_OPTION_LIGHT = "ns0000:Option1";
        private const string DENSITY_OPTION_MEDIUM = "ns0000:Option2";
        private const string DENSITY_OPTION_NORMAL = "ns0000:Option3";
        private const string DENSITY_OPTION_DARK = "ns0000:Option4";

        private const string QUALITY_OPTION_TEXT = "ns0000:Option1";
        private const string QUALITY_OPTION_BARCODE = "ns0000:Option2";

        private const string MEDIA_OPTION_LABEL = "ns0000:Option1";
        private const string MEDIA_OPTION_DURABLE = "ns0000:Option2";

        /// <summary>
        /// AutoSelect is a public Print Schema keyword, while the left and right options belong to
        /// the driver's namespace.
        /// </summary>
        private const string ROLL_OPTION_AUTO = "psk:AutoSelect";
        private const string ROLL_OPTION_LEFT = "ns0000:OptionLeft";
        private const string ROLL_OPTION_RIGHT = "ns0000:OptionRight";

        #endregion

        public EMediaType MediaType
        {
            // Any option other than the durable one reads as LABEL, including null for a missing
            // feature.
            get => GetOption("psk:PageMediaType") == MEDIA_OPTION_DURABLE ? EMediaType.DURABLE : EMediaType.LABEL;
            set => SetOption("psk:PageMediaType", value == EMediaType.DURABLE ? MEDIA_OPTION_DURABLE : MEDIA_OPTION_LABEL);
        }

        public EPrintQuality PrintQuality
        {
            // Only the barcode option reads as barcode and graphics; a missing feature reads as
            // text.
            get => GetOption("ns0000:DocumentPrintQuality") == QUALITY_OPTION_BARCODE ? EPrintQuality.pqBarcodeAndGraphics : EPrintQuality.pqText;
            set => SetOption("ns0000:DocumentPrintQuality", value == EPrintQuality.pqBarcodeAndGraphics ? QUALITY_OPTION_BARCODE : QUALITY_OPTION_TEXT);
        }

        public EPrintDensity PrintDensity
        {
            get
            {
                switch (GetOption("ns0000:DocumentPrintDensity"))
                {
                    case DENSITY_OPTION_LIGHT: return EPrintDensity.Light;
                    case DENSITY_OPTION_MEDIUM: return EPrintDensity.Medium;
                    case DENSITY_OPTION_DARK: return EPrintDensity.Dark;
                    // Normal covers both the normal option and anything unknown or missing.
                    default: return EPrintDensity.Normal;
                }
            }
            set
            {
                switch (value)
                {
                    case EPrintDensity.Light: SetOption("ns0000:DocumentPrintDensity", DENSITY_OPTION_LIGHT); break;
                    case EPrintDensity.Medium: SetOption("ns0000:DocumentPrintDensity", DENSITY_OPTION_MEDIUM); break;
                    case EPrintDensity.Dark: SetOption("ns0000:DocumentPrintDensity", DENSITY_OPTION_DARK); break;
                    // Normal, and any value outside the three named ones, writes the normal
                    // option.
                    default: SetOption("ns0000:DocumentPrintDensity", DENSITY_OPTION_NORMAL); break;
                }
            }
        }

        /// <summary>
        /// Only printers whose capabilities offer a left roll take a roll; Left and Right pick a roll,
        /// anything else lets the printer choose.
        /// </summary>
        public ERollSelection RollSelection
        {
            get
            {
                // Without roll support the ticket is not read, so the getter returns Auto.
                var option = IsRollSelectionSupported ? GetOption("psk:JobInputBin") : null;
                return option == ROLL_OPTION_LEFT ? ERollSelection.Left : option == ROLL_OPTION_RIGHT ? ERollSelection.Right : ERollSelection.Auto;
            }
            set
            {
                // Without roll support the assignment is dropped and the ticket stays as it is.
                if (IsRollSelectionSupported)
                    SetOption("psk:JobInputBin", value == ERollSelection.Left ? ROLL_OPTION_LEFT : value == ERollSelection.Right ? ROLL_OPTION_RIGHT : ROLL_OPTION_AUTO);
            }
        }

        /// <summary>
        /// Support is judged only by a left option under the capabilities' JobInputBin feature; the
        /// right option is not looked up.
        /// </summary>
        private bool IsRollSelectionSupported => PrintCapabilitiesXml.SelectSingleNode($"psf:PrintCapabilities/psf:Feature[@name='psk:JobInputBin']/psf:Option[@name='{ROLL_OPTION_LEFT}']", PrintCapabilitiesNamespaceManager) != null;

        /// <summary>
        /// The paper is the label's paper by name when the driver lists it, else a custom size of
        /// the label (micrometres).
        /// </summary>
        public LabelWriterPrintTicket(System.Printing.PrintQueue printQueue, LabelAPI.Interfaces.ILabel<LabelAPI.Interfaces.ILayoutManager> label)
            : base(printQueue)
        {
            // The label's size is converted at a resolution of micrometres per inch, so the pixel
            // counts are sizes in micrometres; casting to int drops any fraction.
            SetPaperSize(label.PaperInfo.Name, label.Orientation,
                (int)label.LabelSize.Width.ToPixelFromInches(new Resolution(MICRONS_PER_INCH)),
                (int)label.LabelSize.Height.ToPixelFromInches(new Resolution(MICRONS_PER_INCH)));
        }

        protected override bool GetIsContinuousOption() => GetOption("ns0000:DocumentContinuousMode") == CONT_OPTION_ON;

        protected override void SetIsContinuousOption(bool value) => SetOption("ns0000:DocumentContinuousMode", value ? CONT_OPTION_ON : CONT_OPTION_OFF);

        /// <summary>
        /// The media sizes of the print capabilities that have a width, height and display name.
        /// </summary>
        protected override List<PaperSizeInfo> GetSupportedPaperSizes()
        {
            var paperSizes = new List<PaperSizeInfo>();
            // Each media size option of the capabilities is one candidate; the Print Schema gives
            // their width and height in micrometres.
            var options = PrintCapabilitiesXml.SelectNodes("psf:PrintCapabilities/psf:Feature[@name='psk:PageMediaSize']/psf:Option", PrintCapabilitiesNamespaceManager);
            foreach (System.Xml.XmlNode option in options)
            {
                var width = option.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeWidth']/psf:Value", PrintCapabilitiesNamespaceManager);
                var height = option.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeHeight']/psf:Value", PrintCapabilitiesNamespaceManager);
                var displayName = option.SelectSingleNode("psf:Property[@name='psk:DisplayName']/psf:Value", PrintCapabilitiesNamespaceManager);
                // An option that lacks any of the three values is skipped rather than added with
                // gaps; int.Parse throws if a size is not a whole number.
                if (width != null && height != null && displayName != null)
                    paperSizes.Add(new PaperSizeInfo(option.Attributes["name"].Value, displayName.InnerText, int.Parse(width.InnerText), int.Parse(height.InnerText)));
            }
            return paperSizes;
        }

        private string GetOption(string feature)
        {
            // This takes the first option under the feature; the feature name is placed straight
            // into the XPath.
            var node = PrintTicketXml.SelectSingleNode($"psf:PrintTicket/psf:Feature[@name='{feature}']/psf:Option", PrintTicketNamespaceManager);
            if (node == null)
                CrossPlatform.Common.DYMOLog.Info($"Unable to get {feature} feature from PrintTicket");
            // The result is null when the feature is missing, and the property getters treat that
            // as their default value.
            return node?.Attributes["name"].Value;
        }

        private void SetOption(string feature, string option)
        {
            var node = PrintTicketXml.SelectSingleNode($"psf:PrintTicket/psf:Feature[@name='{feature}']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
            {
                node.Attributes["name"].Value = option;
                // UpdatePrintTicket follows every single change, so setting several properties
                // updates the ticket once per property.
                UpdatePrintTicket();
            }
            else
                CrossPlatform.Common.DYMOLog.Info($"Unable to get {feature} feature from PrintTicket");
        }
    }
}
