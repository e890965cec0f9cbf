/*
 * Extends the tape print ticket for one printer family. It maps the base class's TapeWidth values
 * to and from the option names used in the ticket XML and in paper-metrics names. It also adds a
 * boolean pre-printed-header option, stored as the Option under the JobPrePrintedHeader feature.
 * Some constructors hand tape settings to the base class; others load the queue's user or default
 * ticket and apply a paper size or name themselves. Each constructor that takes a header flag
 * writes it into the ticket XML and calls CreateTicketFromXML last. The header property reads and
 * writes the XML on every access, with no cached copy.
 */
using System;
using System.Linq;
using System.Xml;
using System.Diagnostics;


using DYMO.Common;
using System.Printing;

namespace DYMO.CALROREX.Runtime
{
  #region class DZPrintTicket
  public class DZPrintTicket : TapePrintTicket
  {
    #region constructors

    /// <summary>
    /// Constructor DZPrintTicket
    /// </summary>
    public DZPrintTicket(PrintQueue printQueue)
      : base(printQueue)
    {
    }

    /// <summary>
    /// Constructor DZPrintTicket
    /// </summary>
    public DZPrintTicket(PrintQueue printQueue, PrintTicket printTicket)
      : base(printQueue, printTicket)
    {
    }

    /// <summary>
    /// Constructor DZPrintTicket
    /// </summary>
    public DZPrintTicket(PrintQueue printQueue, TapeWidth tapeWidth,
                          double labelLength, PaperOrientation paperOrientation,
                          TapeCutMode tapeCutMode, TapeAlignment tapeAlignment,
                          bool isContinuousPaper, bool hasPrePrintedHeader)
      : base(printQueue, tapeWidth, labelLength, paperOrientation,
             tapeCutMode, tapeAlignment, isContinuousPaper)
    {
      // The header option goes into the ticket XML that the base constructor prepared, and
      // CreateTicketFromXML is called after it so that it runs only once the XML holds every
      // option.
      this.PrePrintedHeaderOption = hasPrePrintedHeader;
      CreateTicketFromXML();
    }

    /// <summary>
    /// Constructor DZPrintTicket
    /// </summary>
    public DZPrintTicket(PrintQueue printQueue, TapeWidth tapeWidth, 
                          double labelWidth, double labelLength, 
                          PaperOrientation paperOrientation, TapeCutMode tapeCutMode,
                          TapeAlignment tapeAlignment, TapeCasetteColor tapeCasetteColor,
                          bool isContinuousPaper, bool hasPrePrintedHeader)
      : base(printQueue, tapeWidth, labelLength, paperOrientation,
             tapeCutMode, tapeAlignment, tapeCasetteColor, isContinuousPaper)
    {
      // Same order as the constructor above: write the header option into the XML first, then call
      // CreateTicketFromXML.
      this.PrePrintedHeaderOption = hasPrePrintedHeader;
      CreateTicketFromXML();
    }

    /// <summary>
    /// Constructor DZPrintTicket with paper width and height
    /// </summary>
    public DZPrintTicket(PrintQueue printQueue, double paperWidth, double paperHeight,
                          PaperOrientation paperOrientation, bool continuousMode,
                          TapeCutMode tapeCutMode, bool hasPrePrintedHeader)
      : base(printQueue)
    {
      // Refresh brings the queue's properties up to date with the print server before its tickets
      // are read; a user ticket, when one is set, takes precedence over the queue default.
      printQueue.Refresh();
      this.PrintTicket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;
      this.PaperOrientation = paperOrientation;
      // The option setters below read and write PrintTicketXml, so the XML has to be initialised
      // from the chosen ticket before any of them runs.
      this.InitPrintTicketAndCapabilitiesXml(printQueue, this.PrintTicket);
      this.SetPaperSize(paperWidth, paperHeight, paperOrientation, null);
      this.IsContinuousOption = continuousMode;
      this.PrePrintedHeaderOption = hasPrePrintedHeader;
      this.TapeCutMode = tapeCutMode;
      CreateTicketFromXML();
    }

    /// <summary>
    /// Constructor DZPrintTicket with paper metrics name
    /// </summary>
    public DZPrintTicket(PrintQueue printQueue, string paperName,
                          PaperOrientation paperOrientation, TapeCutMode tapeCutMode,
                          bool hasPrePrintedHeader)
      : base(printQueue)
    {
      // Same sequence as the size-based constructor, except that the paper is chosen by name and
      // the continuous option is left as the loaded ticket had it.
      printQueue.Refresh();
      this.PrintTicket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;
      this.PaperOrientation = paperOrientation;
      this.InitPrintTicketAndCapabilitiesXml(printQueue, this.PrintTicket);
      this.SetPaperName(paperName, paperOrientation);
      this.PrePrintedHeaderOption = hasPrePrintedHeader;
      this.TapeCutMode = tapeCutMode;
      CreateTicketFromXML();
    }

    #endregion

    #region overrides

    /// <summary>
    /// A minimal set of media options useful when parsing the print ticket without
    /// having to load the whole ppd
    /// </summary>
    protected override TapeWidth XmlOptionToTapeWidth(string value)
    {
      // Any unrecognised string, null included, falls through to the trace and returns tw19, so
      // parsing never throws; for example "ns0000:OptionDZ41mm" yields tw41.
      TapeWidth tapeWidth = DYMO.Common.TapeWidth.tw19;
      if (value == TapeWidth_OptionDZ6mm)
      {
        tapeWidth = DYMO.Common.TapeWidth.tw6;
      }
      else if (value == TapeWidth_OptionDZ9mm)
      {
        tapeWidth = DYMO.Common.TapeWidth.tw9;
      }
      else if (value == TapeWidth_OptionDZ12mm)
      {
        tapeWidth = DYMO.Common.TapeWidth.tw12;
      }
      else if (value == TapeWidth_OptionDZ19mm)
      {
        tapeWidth = DYMO.Common.TapeWidth.tw19;
      }
      else if (value == TapeWidth_OptionDZ24mm)
      {
        tapeWidth = DYMO.Common.TapeWidth.tw24;
      }
      else if (value == TapeWidth_OptionDZ41mm)
      {
        tapeWidth = DYMO.Common.TapeWidth.tw41;
      }
      else if (value == TapeWidth_OptionDZ54mm)
      {
        tapeWidth = DYMO.Common.TapeWidth.tw54;
      }
      else
      {
        Trace.WriteLine(String.Format("XmlOptionToTapeWidth(): unknown value: '{0}'", value));
      }
      return tapeWidth;
    }

    /// <summary>
    /// Inverse of XmlOptionToTapeWidth for the seven known widths; any other TapeWidth gives
    /// String.Empty instead of throwing.
    /// </summary>
    protected override string TapeWidthToXmlOption(TapeWidth value)
    {
      switch (value)
      {
        case DYMO.Common.TapeWidth.tw6:
          return TapeWidth_OptionDZ6mm;
        case DYMO.Common.TapeWidth.tw9:
          return TapeWidth_OptionDZ9mm;
        case DYMO.Common.TapeWidth.tw12:
          return TapeWidth_OptionDZ12mm;
        case DYMO.Common.TapeWidth.tw19:
          return TapeWidth_OptionDZ19mm;
        case DYMO.Common.TapeWidth.tw24:
          return TapeWidth_OptionDZ24mm;
        case DYMO.Common.TapeWidth.tw41:
          return TapeWidth_OptionDZ41mm;
        case DYMO.Common.TapeWidth.tw54:
          return TapeWidth_OptionDZ54mm;
        default:
          return String.Empty;
      }
    }

    /// <summary>
    /// Map the options from ppd to MS Windows paper metrics
    /// </summary>
    protected override string TapeWidthToPaperMetricsOption(TapeWidth tapeWidth)
    {
      // Gives the paper-metrics option name for each of the seven widths and an empty string for
      // any other value; a new width needs a case here as well as in both tape-width mappers.
      switch (tapeWidth)
      {
        case TapeWidth.tw6:
          return "ns0000:_6mmDZLabel";
        case TapeWidth.tw9:
          return "ns0000:_9mmDZLabel";
        case TapeWidth.tw12:
          return "ns0000:_12mmDZLabel";
        case TapeWidth.tw19:
          return "ns0000:_18mmDZLabel";
        case TapeWidth.tw24:
          return "ns0000:_24mmDZLabel";
        case TapeWidth.tw41:
          return "ns0000:_41mmDZLabel";
        case TapeWidth.tw54:
          return "ns0000:_54mmDZLabel";
        default:
          return "";
      }
    }

    #endregion

    #region options private data

    /// <summary>
    /// Tape width options
    /// </summary>
    private const string TapeWidth_OptionDZ6mm = "ns0000:OptionDZ6mm";
    private const string TapeWidth_OptionDZ9mm = "ns0000:OptionDZ9mm";
    private const string TapeWidth_OptionDZ12mm = "ns0000:OptionDZ12mm";
    private const string TapeWidth_OptionDZ19mm = "ns0000:OptionDZ18mm";
    private const string TapeWidth_OptionDZ24mm = "ns0000:OptionDZ24mm";
    private const string TapeWidth_OptionDZ41mm = "ns0000:OptionDZ41mm";
    private const string TapeWidth_OptionDZ54mm = "ns0000:OptionDZ54mm";

    /// <summary>
    /// Option names under the JobPrePrintedHeader feature; only these two are recognised when the
    /// ticket is read.
    /// </summary>
    private const string PrePrintedHeaderOption_OptionYes = "ns0000:Yes";
    private const string PrePrintedHeaderOption_OptionNo = "ns0000:No";

    #endregion

    #region option properties

    /// <summary>
    /// PrePrinted header methods
    /// </summary>
    public bool PrePrintedHeaderOption
    {
      // Each get and set goes straight to the ticket XML, so the value reflects the current
      // document, and a set on a ticket without the feature does not stick.
      get { return this.GetPrePrintedHeaderOption(); }
      set { this.SetPrePrintedHeaderOption(value); }
    }

    static private bool XmlOptionToPrePrintedHeaderOption(string value)
    {
      // Anything other than the two known option names, such as a missing or misspelt value, reads
      // as false after a trace message.
      bool hasPrePrintedHeader = false;
      if (value == PrePrintedHeaderOption_OptionYes)
      {
        hasPrePrintedHeader = true;
      }
      else if (value == PrePrintedHeaderOption_OptionNo)
      {
        hasPrePrintedHeader = false;
      }
      else
      {
        Trace.WriteLine(String.Format("XmlOptionToPrePrintedHeaderOption: unknown value: '{0}'", value));
      }
      return hasPrePrintedHeader;
    }

    static private string PrePrintedHeaderOptionToXmlOption(bool value)
    {
      return value ? PrePrintedHeaderOption_OptionYes : PrePrintedHeaderOption_OptionNo;
    }

    #endregion

    #region option implementation

    /// <summary>
    /// Get the value of the PrePrintedHeader feature
    /// </summary>
    protected bool GetPrePrintedHeaderOption()
    {
      bool hasPrePrintedHeader = false;
      // The XPath starts at the PrintTicket root and takes the first Option under the feature; the
      // psf and ns0000 prefixes resolve through PrintTicketNamespaceManager.
      XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobPrePrintedHeader']/psf:Option",
                                                   PrintTicketNamespaceManager);
      if (node != null)
      {
        // The Option's name attribute carries the value; for example ns0000:Yes gives true.
        hasPrePrintedHeader = XmlOptionToPrePrintedHeaderOption(node.Attributes["name"].Value);
      }
      else
      {
        // Without the feature node, the header counts as absent.
        Trace.WriteLine("GetPrePrintedHeaderOption(): Unable to get PrePrintedHeader feature from PrintTicket");
      }
      return hasPrePrintedHeader;
    }

    /// <summary>
    /// Set the value of the PrePrintedHeader feature
    /// </summary>
    protected void SetPrePrintedHeaderOption(bool value)
    {
      XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobPrePrintedHeader']/psf:Option",
                                                   PrintTicketNamespaceManager);
      if (node != null)
      {
        // Only the attribute value is replaced and the Option element stays where it is, so this
        // never adds a node.
        node.Attributes["name"].Value = PrePrintedHeaderOptionToXmlOption(value);
      }
      else
      {
        // If the ticket has no such feature, the call changes nothing, and a later get still
        // returns false.
        Trace.WriteLine("SetPrePrintedHeaderOption(): Unable to get PrePrintedHeader feature from PrintTicket");
      }
    }

    #endregion
  }
  #endregion //class DZPrintTicket

}
