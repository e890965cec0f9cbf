using System;
using System.Collections.Generic;
using System.Printing;
using System.Xml;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Base printer ticket used for printing.
    /// </summary>
    public abstract class BasePrintTicket
    {
        /// <summary>
        /// print queue used for printing
        /// </summary>
        private readonly PrintQueue _printQueue;

        /// <summary>
        /// Device Capabilities for the current print queue represented as an XmlDocument
        /// </summary>
        private XmlDocument _printCapabilitiesXml;

        /// <summary>
        /// Xml namespace manager for PrintCapabilities xml
        /// </summary>
        private XmlNamespaceManager _printCapabilitiesNamespaceManager;

        /// <summary>
        /// Print ticket for the current print queue represented as an XmlDocument
        /// </summary>
        private XmlDocument _printTicketXml;

        /// <summary>
        /// Xml namespace manager for PrintTicket xml
        /// </summary>
        private XmlNamespaceManager _printTicketNamespaceManager;

        /// <summary>
        /// Printer ticket used for printing
        /// </summary>
        private PrintTicket _printTicket;

        #region Properties

        /// <summary>
        /// Gets print queue used for printing
        /// </summary>
        protected PrintQueue PrintQueue
        {
            get { return _printQueue; }
        }

        /// <summary>
        /// Gets device Capabilities for the current print queue represented as an XmlDocument
        /// </summary>
        protected XmlDocument PrintCapabilitiesXml
        {
            get { return _printCapabilitiesXml; }
        }

        /// <summary>
        /// Gets xml namespace manager for PrintCapabilities xml
        /// </summary>
        protected XmlNamespaceManager PrintCapabilitiesNamespaceManager
        {
            get { return _printCapabilitiesNamespaceManager; }
        }

        /// <summary>
        /// Gets print ticket for the current print queue represented as an XmlDocument
        /// </summary>
        protected XmlDocument PrintTicketXml
        {
            get { return _printTicketXml; }
        }

        /// <summary>
        /// Gets xml namespace manager for PrintTicket xml
        /// </summary>
        protected XmlNamespaceManager PrintTicketNamespaceManager
        {
            get { return _printTicketNamespaceManager; }
        }
        /// <summary>
        /// Gets or sets base print ticket used for printing
        /// </summary>
        public PrintTicket PrintTicket
        {
            get { return _printTicket; }
            set { _printTicket = value; }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="printQueue">print queue used for printing</param>
        public BasePrintTicket(PrintQueue printQueue)
        {
            _printQueue = printQueue;
        }

        /// <summary>
        /// Inits PrintTicketXml and PrintCapabilitiesXml from printQueue.
        /// </summary>
        /// <param name="printQueue">print queue used for printing</param>
        /// <param name="printTicket">print ticket from which we will get print capabilities Xml</param>
        protected void InitPrintTicketAndCapabilitiesXml(PrintQueue printQueue, PrintTicket printTicket)
        {
            //Create namespace manager - needed when we want to work with XPath expressions
            _printTicketXml = new XmlDocument();
            // The ticket must be loaded before the capabilities query, which is run against the
            // same ticket.
            _printTicketXml.Load(printTicket.GetXmlStream());
            _printTicketNamespaceManager = new XmlNamespaceManager(_printTicketXml.NameTable);
            _printTicketNamespaceManager.AddNamespace("psf", "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework");
            _printTicketNamespaceManager.AddNamespace("psk", "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords");

            //Create namespace manager - needed when we want to work with XPath expressions
            _printCapabilitiesXml = new XmlDocument();
            // Capabilities depend on the ticket passed, so changing the ticket later does not
            // refresh this document.
            _printCapabilitiesXml.Load(printQueue.GetPrintCapabilitiesAsXml(printTicket));
            _printCapabilitiesNamespaceManager = new XmlNamespaceManager(_printCapabilitiesXml.NameTable);
            _printCapabilitiesNamespaceManager.AddNamespace("psf", "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework");
            _printCapabilitiesNamespaceManager.AddNamespace("psk", "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords");
        }
        /// <summary>
        /// Gets or sets value indicating whether is IsContinuousOption print ticket option
        /// </summary>
        public bool IsContinuousOption
        {
            get
            {
                return GetIsContinuousOption();
            }
            protected set
            {
                SetIsContinuousOption(value);
            }
        }

        protected abstract bool GetIsContinuousOption();
        protected abstract void SetIsContinuousOption(bool value);

        /// <summary>
        /// Creates a printer ticket for the current printer queue created from the printTicketXml document.
        /// </summary>
        protected void CreateTicketFromXML()
        {
            //Create new base print ticket from _ticketXml document
            System.IO.MemoryStream ticketData = new System.IO.MemoryStream();
            // Edits to PrintTicketXml take effect only after this rebuilds PrintTicket from the
            // saved document.
            PrintTicketXml.Save(ticketData);
            // The stream must be rewound after saving or the PrintTicket constructor reads from
            // the end.
            ticketData.Seek(0, System.IO.SeekOrigin.Begin);
            PrintTicket = new PrintTicket(ticketData);
        }

        /// <summary>
        /// Fix the label length.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>
        /// The fixed heigth.
        /// </returns>
        protected int FixLabelLength(int width, int height)
        {
            int retVal;
            // With no supported option close enough, the height passed in is returned unchanged.
            retVal = height;
            // Values here are in microns, the same unit SetPaperSize converts to before calling
            // this method.
            XmlNodeList printCapNodeList = PrintCapabilitiesXml.SelectNodes("psf:PrintCapabilities/psf:Feature[@name='psk:PageMediaSize']/psf:Option", PrintCapabilitiesNamespaceManager);
            foreach (XmlNode option in printCapNodeList)
            {
                XmlNode widthNode = option.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeWidth']/psf:Value", PrintCapabilitiesNamespaceManager);
                XmlNode heightNode = option.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeHeight']/psf:Value", PrintCapabilitiesNamespaceManager);
                if (widthNode != null && heightNode != null)
                {
                    // Print schema media sizes are integer microns; a non-numeric value here
                    // throws FormatException.
                    int tempWidth = int.Parse(widthNode.InnerText);
                    int tempHeight = int.Parse(heightNode.InnerText);
                    // An option matches when both its width and height lie within 1000 microns of
                    // the requested size; the first match wins and stops the search.
                    if ((width >= tempWidth - 1000) && (width <= tempWidth + 1000) && (height >= tempHeight - 1000) && (height <= tempHeight + 1000))
                    {
                        // Rounds the height up to the matched supported size plus 1100 microns,
                        // e.g. a 100000 height near a 101000 option becomes 102100.
                        retVal = tempHeight + 1100;
                        break;
                    }
                }
                else
                {
                    // An option without width and height is expected for the user-defined size, so
                    // only other options are traced.
                    if (!option.InnerText.Equals("User Defined Size"))
                    {
                        System.Diagnostics.Trace.WriteLine("TapePrintTicket.FixLabelLength(): Unable to retrive MediaSizeWidth or MediaSizeHeight from print capabilities xml");
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Gets paper metrics name for specified tape width.
        /// </summary>
        /// <param name="tapeWidth"></param>
        /// <returns>Option name in PrintCapabilitiesXml</returns>
        protected virtual string TapeWidthToPaperMetricsOption(TapeWidth tapeWidth)
        {
            switch (tapeWidth)
            {
                case TapeWidth.tw6:
                    return "ns0000:_6mmLabel";
                case TapeWidth.tw9:
                    return "ns0000:_9mmLabel";
                case TapeWidth.tw12:
                    return "ns0000:_12mmLabel";
                case TapeWidth.tw19:
                    return "ns0000:_18mmLabel";
                case TapeWidth.tw24:
                    return "ns0000:_24mmLabel";
                case TapeWidth.tw41:
                    // The 36mm tape maps to the 41mm option name, so the printer's 41mm entry
                    // serves 36mm tape.
                    return "ns0000:_41mmLabel";
                case TapeWidth.tw54:
                    return "ns0000:_54mmLabel";
                default:
                    // An unmapped width yields an empty option name, so the lookup below finds no
                    // node and the caller sees null.
                    return "";
            }
        }

        /// <summary>
        /// Gets PaperMetrics for lowest supported width
        /// </summary>
        /// <param name="tapeWidth">width of the tape</param>
        /// <returns>PaperSizeInfo object
        /// <para>
        /// null if there is no supported paper size for specified tape width
        /// </para></returns>
        private PaperSizeInfo GetTapeMetricsPaperInfo(TapeWidth tapeWidth)
        {
            // Looks up only the option whose name matches the tape width; its width comes from the
            // printer, not from the enum.
            XmlNode optionNode = PrintCapabilitiesXml.SelectSingleNode(string.Format("psf:PrintCapabilities/psf:Feature[@name='psk:PageMediaSize']/psf:Option[@name='{0}']", TapeWidthToPaperMetricsOption(tapeWidth)), PrintCapabilitiesNamespaceManager);
            if (optionNode != null)
            {
                XmlNode widthNode = optionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeWidth']/psf:Value", PrintCapabilitiesNamespaceManager);
                XmlNode heightNode = optionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeHeight']/psf:Value", PrintCapabilitiesNamespaceManager);
                XmlNode displayNameNode = optionNode.SelectSingleNode("psf:Property[@name='psk:DisplayName']/psf:Value", PrintCapabilitiesNamespaceManager);
                if (widthNode != null && heightNode != null && displayNameNode != null)
                {
                    // Width and height are parsed as integer microns; a missing name attribute
                    // would throw here.
                    return new PaperSizeInfo(optionNode.Attributes["name"].Value, displayNameNode.InnerText, int.Parse(widthNode.InnerText), int.Parse(heightNode.InnerText));
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("TapePrintTicket.GetTapeMetricsPaperInfo(): Unable to retrive MediaSizeWidth or MediaSizeHeight or DisplayName from print capabilities xml");
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("GetTapeMetricsPaperInfo(): Unable to retrive paper for the corresponded tape width feature from print capabilities xml");
            }
            return null;
        }

        /// <summary>
        /// Sets PageMediaSize PrintTicket feature
        /// </summary>
        /// <param name="tapeWidth">width of the tape used for printing</param>
        /// <param name="labelLength">length of the label in device pixels (96dpi)</param>
        protected void SetPaperSize(TapeWidth tapeWidth, double labelLength)
        {
            // Fails early with a runtime exception when the printer has no option for this tape,
            // before the ticket is touched.
            PaperSizeInfo paperInfo = GetTapeMetricsPaperInfo(tapeWidth);
            if (paperInfo == null)
            {
                throw new CalrorexRuntimeException(
                    string.Format(Strings.UnsupportedTapeWidth,
                                  tapeWidth,
                                  PrintQueue.Name),
                   ExceptionId.UnsupportedTapeWidth);
            }

            XmlNode pageMediaSizeNode = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='psk:PageMediaSize']", PrintTicketNamespaceManager);
            if (pageMediaSizeNode != null)
            {
                XmlNode pageMediaSizeOptionNode = pageMediaSizeNode.SelectSingleNode("psf:Option", PrintTicketNamespaceManager);
                if (pageMediaSizeOptionNode != null)
                {
                    // get old dimensions
                    XmlNode widthNode = pageMediaSizeOptionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeWidth']/psf:Value", PrintCapabilitiesNamespaceManager);
                    XmlNode heightNode = pageMediaSizeOptionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeHeight']/psf:Value", PrintCapabilitiesNamespaceManager);
                    // set size
                    int length = (int)Math.Round(labelLength / Consts.DipsPerInch * 25400);
                    if (widthNode != null && heightNode != null)
                    {
                        // set to custom, need to convert names
                        pageMediaSizeOptionNode.Attributes["name"].Value = "psk:CustomMediaSize";
                        // The width comes from the printer's tape option and the length is snapped
                        // to a supported height if one is close.
                        length = FixLabelLength(paperInfo.Width, length);
                        widthNode.InnerText = paperInfo.Width.ToString();
                        heightNode.InnerText = length.ToString();
                    }
                    else
                    {
                        // Failures past this point only trace, so the ticket keeps its previous
                        // size without an error.
                        System.Diagnostics.Trace.WriteLine("Unable to get MediaSizeWidth or MediaSizeHeight nodes from PageMediaSize option");
                    }
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Unable to get Option node from PageMediaSize feature");
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Unable to get PageMediaSize feature from PrintTicket");
            }
        }

        /// <summary>
        /// Gets list of PaperSizeInfo which represents supported paper sizes
        /// </summary>
        /// <returns>list of PaperSizeInfo</returns>
        protected List<PaperSizeInfo> GetSupportedPaperSizes()
        {
            // retrieve all supported paper sizes from print capabilities
            List<PaperSizeInfo> supportedPapers = new List<PaperSizeInfo>();
            XmlNode pageMediaSizeNode = PrintCapabilitiesXml.SelectSingleNode("psf:PrintCapabilities/psf:Feature[@name='psk:PageMediaSize']", PrintCapabilitiesNamespaceManager);
            if (pageMediaSizeNode != null)
            {
                foreach (XmlNode optionNode in pageMediaSizeNode.SelectNodes("psf:Option", PrintCapabilitiesNamespaceManager))
                {
                    XmlNode widthNode = optionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeWidth']/psf:Value", PrintCapabilitiesNamespaceManager);
                    XmlNode heightNode = optionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeHeight']/psf:Value", PrintCapabilitiesNamespaceManager);
                    XmlNode displayNameNode = optionNode.SelectSingleNode("psf:Property[@name='psk:DisplayName']/psf:Value", PrintCapabilitiesNamespaceManager);
                    string optionName = optionNode.Attributes["name"].Value;
                    // Custom sizes and unnamed options are skipped so callers choose only from
                    // fixed sizes.
                    if (!string.IsNullOrEmpty(optionName) && optionName != "psk:CustomMediaSize")  // don't consider custom sizes
                    {
                        if (widthNode != null && heightNode != null && displayNameNode != null)
                        {
                            supportedPapers.Add(new PaperSizeInfo(optionName, displayNameNode.InnerText, int.Parse(widthNode.InnerText), int.Parse(heightNode.InnerText)));
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine("BasePrintTicket.GetSupportedPaperSizes(): Unable to retrive MediaSizeWidth or MediaSizeHeight or DisplayName from print capabilities xml");
                        }
                    }
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("BasePrintTicket.GetSupportedPaperSizes(): Unable to retrive PageMediaSize feature from print capabilities xml");
            }
            return supportedPapers;
        }

        /// <summary>
        /// Sets PageMediaSize PrintTicket feature by specified paper size
        /// </summary>
        /// <param name="paperWidth"></param>
        /// <param name="paperHeight"></param>
        /// <param name="paperOrientation"></param>
        protected void SetPaperSize(double paperWidth, double paperHeight, DYMO.Common.PaperOrientation paperOrientation, string paperName = null)
        {
            XmlNode pageMediaSizeNode = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='psk:PageMediaSize']", PrintTicketNamespaceManager);
            if (pageMediaSizeNode != null)
            {
                XmlNode pageMediaSizeOptionNode = pageMediaSizeNode.SelectSingleNode("psf:Option", PrintTicketNamespaceManager);
                if (pageMediaSizeOptionNode != null)
                {
                    // get old dimensions
                    XmlNode widthNode = pageMediaSizeOptionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeWidth']/psf:Value", PrintCapabilitiesNamespaceManager);
                    XmlNode heightNode = pageMediaSizeOptionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeHeight']/psf:Value", PrintCapabilitiesNamespaceManager);
                    // set size
                    int width = (int)Math.Round(paperWidth / Consts.DipsPerInch * 25400);
                    int height = (int)Math.Round(paperHeight / Consts.DipsPerInch * 25400);
                    if (widthNode != null && heightNode != null)
                    {
                        // set to custom, need to convert names
                        if (paperName == null || !LabelPrintLoop.DurableOffsets.ContainsKey(paperName)) // Durable Names dont need conversion
                        {
                            pageMediaSizeOptionNode.Attributes["name"].Value = "psk:CustomMediaSize";
                        }
                        else
                        {
                            pageMediaSizeOptionNode.Attributes["name"].Value = "psk:Durable";
                        }

                        // The height may be snapped to a supported size within 1000 microns in
                        // both dimensions.
                        height = FixLabelLength(width, height);
                        widthNode.InnerText = width.ToString();
                        heightNode.InnerText = height.ToString();
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("Unable to get MediaSizeWidth or MediaSizeHeight nodes from PageMediaSize option");
                    }
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Unable to get Option node from PageMediaSize feature");
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Unable to get PageMediaSize feature from PrintTicket");
            }
        }

        protected void SetPaperName(string paperName, DYMO.Common.PaperOrientation paperOrientation)
        {
            // find paper by display name
            var paperSizeInfo = FP.Find(GetSupportedPaperSizes(), new Predicate<PaperSizeInfo>(pi => pi.DisplayName == paperName)).First;
            if (paperSizeInfo == null)
            {
                throw new CalrorexRuntimeException(string.Format(Strings.UnsupportedPaper, paperName, PrintQueue.Name), ExceptionId.UnsupportedPaper);
            }
            XmlNode pageMediaSizeNode = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='psk:PageMediaSize']", PrintTicketNamespaceManager);
            if (pageMediaSizeNode != null)
            {
                XmlNode pageMediaSizeOptionNode = pageMediaSizeNode.SelectSingleNode("psf:Option", PrintTicketNamespaceManager);
                if (pageMediaSizeOptionNode != null)
                {
                    XmlNode widthNode = pageMediaSizeOptionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeWidth']/psf:Value", PrintCapabilitiesNamespaceManager);
                    XmlNode heightNode = pageMediaSizeOptionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeHeight']/psf:Value", PrintCapabilitiesNamespaceManager);
                    if (widthNode != null && heightNode != null)
                    {
                        // set name
                        pageMediaSizeOptionNode.Attributes["name"].Value = paperSizeInfo.OptionName;
                        if (paperOrientation == DYMO.Common.PaperOrientation.Portrait)
                        {
                            widthNode.InnerText = paperSizeInfo.Width.ToString();
                            heightNode.InnerText = paperSizeInfo.Height.ToString();
                        }
                        else
                        {
                            widthNode.InnerText = paperSizeInfo.Height.ToString();
                            heightNode.InnerText = paperSizeInfo.Width.ToString();
                        }
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("Unable to get MediaSizeWidth or MediaSizeHeight nodes from PageMediaSize option");
                    }
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Unable to get Option node from PageMediaSize feature");
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Unable to get PageMediaSize feature from PrintTicket");
            }
        }
    }
}
