/*
 * Adds a high-speed mode switch on top of the label-writer print ticket by reading and writing the
 * first option of the ns0000:DocumentHighSpeedMode feature in the ticket XML. EnableHighSpeedMode
 * maps option names to a bool through a pair of converters, and its setter calls UpdatePrintTicket
 * after rewriting the name. Construction and every other setting are inherited from
 * LabelWriterPrintTicket.
 */
namespace DYMO.LabelAPI.Windows.Printers
{
    ///<summary>
    /// PrintTicket that detects roll switching - DYMO LC200 and FDQs 
    /// </summary>
    internal class RollDetectionPrintTicket : LabelWriterPrintTicket
    {
        #region Constants

        /// <summary>
        /// Option1 means off and Option2 means on, and any other name in the ticket is logged and
        /// read as off.
        /// </summary>
        private const string HS_OPTION_DEFAULT = "ns0000:Option1";
        private const string HS_OPTION_ON = "ns0000:Option2";

        #endregion

        #region High Speed

        public bool EnableHighSpeedMode
        {
            get => GetEnableHighSpeedMode();
            set => SetEnableHighSpeedMode(value);
        }

        /// <summary>
        /// A missing DocumentHighSpeedMode feature reads as false, the same as Option1.
        /// </summary>
        private bool GetEnableHighSpeedMode()
        {
            bool piEnableHS = false;

            System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentHighSpeedMode']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
                piEnableHS = XmlOptionHighSpeedMode(node.Attributes["name"].Value);
            else
                CrossPlatform.Common.DYMOLog.Info("Unable to get HighSpeedMode feature from PrintTicket");

            return piEnableHS;
        }

        /// <summary>
        /// This writes Option1 or Option2 into the existing node and then calls UpdatePrintTicket;
        /// when the feature is absent, it only logs.
        /// </summary>
        private void SetEnableHighSpeedMode(bool enabled)
        {
            System.Xml.XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentHighSpeedMode']/psf:Option", PrintTicketNamespaceManager);
            if (node != null)
            {
                node.Attributes["name"].Value = HighSpeedModeToXmlOption(enabled);
                UpdatePrintTicket();
            }
            else
                CrossPlatform.Common.DYMOLog.Info("Unable to get PageMediaType feature from PrintTicket");
        }

        private bool XmlOptionHighSpeedMode(string value)
        {
            bool enabled = false;

            if (value == HS_OPTION_DEFAULT)
                enabled = false;
            else if (value == HS_OPTION_ON)
                enabled = true;
            else
                CrossPlatform.Common.DYMOLog.Info($"XmlOptionHighSpeedMode: unknown value: '{value}'");

            return enabled;
        }

        private string HighSpeedModeToXmlOption(bool value)
        {
            if (!value)
                return HS_OPTION_DEFAULT;
            else
                return HS_OPTION_ON;
        }

        #endregion

        /// <summary>
        /// Both arguments are handed to LabelWriterPrintTicket unchanged, and high-speed mode keeps
        /// whatever value the ticket already holds.
        /// </summary>
        public RollDetectionPrintTicket(System.Printing.PrintQueue printQueue, LabelAPI.Interfaces.ILabel<LabelAPI.Interfaces.ILayoutManager> label)
            : base(printQueue, label)
        { }
    }
}
