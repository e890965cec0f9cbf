/*
 * Exposes a print queue's print ticket for tape label printers as typed properties: tape width,
 * cut mode, label alignment, continuous paper, cassette colour and orientation. Each getter finds
 * the selected Option under a named psf:Feature in PrintTicketXml and maps its name attribute to
 * an enum through a helper; each setter maps the other way and overwrites that attribute in place.
 * Support checks query PrintCapabilitiesXml instead. Constructors either take an existing ticket
 * as it is, or build a custom one by writing each feature into the XML and then calling
 * CreateTicketFromXML. When a feature is missing, the code logs a trace line and either returns a
 * default or leaves the XML unchanged.
 */
using System;
using System.Printing;
using System.Xml;
using System.Diagnostics;
using System.Windows.Markup;
using System.Xml.Xsl;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml.XPath;
using System.Windows.Xps.Serialization;
using System.Windows.Media;
using System.Windows.Threading;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
  /// <summary> Implements a Print Ticket for Tape devices</summary>
  public class TapePrintTicket : BasePrintTicket
  {
    #region Constructors

    /// <summary>
    /// Creates a new instance of a TapePrintTicket class using a PrintQueue as input parameter 
    /// </summary>
    /// <param name="printQueue">Print Queue to be used as a source for Print Capabilities and print settings</param>
    public TapePrintTicket(PrintQueue printQueue)
      : base(printQueue)
    {
      // The queue is refreshed before its ticket is read, so the ticket reflects the queue's
      // current settings.
      PrintQueue.Refresh();
       // The user's ticket is preferred; when it is null, the queue's default ticket is used.
       PrintTicket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;
      // Every feature getter and setter below queries PrintTicketXml or PrintCapabilitiesXml, so
      // this initialisation has to come before any of them is used.
      InitPrintTicketAndCapabilitiesXml(PrintQueue, PrintTicket);
    }

    /// <summary>
    /// Takes the caller's ticket as it is, with no queue refresh and no fallback to the queue's own
    /// tickets.
    /// </summary>
    public TapePrintTicket(PrintQueue printQueue,PrintTicket printTicket)
      : base(printQueue)
    {
      PrintTicket = printTicket;
      InitPrintTicketAndCapabilitiesXml(PrintQueue, PrintTicket);
    }

    /// <summary>
    /// Builds a ticket from explicit tape settings; the cassette colour is not set here, so it
    /// stays whatever the queue's ticket already holds.
    /// </summary>
    public TapePrintTicket(PrintQueue printQueue, TapeWidth tapeWidth, double labelLength,
                         PaperOrientation paperOrientation, TapeCutMode tapeCutMode, TapeAlignment tapeAlignment, bool isContinuousPaper)
      : base(printQueue)
    {
      InitializeCustomTapeTicket(tapeWidth, labelLength, paperOrientation, tapeCutMode, tapeAlignment, isContinuousPaper);

      // Called last so the ticket is created from the XML after every feature has been written
      // into it.
      CreateTicketFromXML();

    }

    /// <summary>
    /// Same as the previous constructor, plus the cassette colour.
    /// </summary>
    public TapePrintTicket(PrintQueue printQueue, TapeWidth tapeWidth, double labelLength,
                           PaperOrientation paperOrientation, TapeCutMode tapeCutMode, TapeAlignment tapeAlignment, TapeCasetteColor tapeCasetteColor, bool isContinuousPaper)
      : base(printQueue)
    {
      InitializeCustomTapeTicket(tapeWidth, labelLength, paperOrientation, tapeCutMode, tapeAlignment, isContinuousPaper);

      // Written after the other tape settings and before CreateTicketFromXML, so the colour is
      // included in the generated ticket.
      this.TapeCasetteColor = tapeCasetteColor;

      CreateTicketFromXML();

    }

    /// <summary>
    /// Orientation is set on the PrintTicket object before its XML is initialised, so the XML
    /// carries it; every later setting is written into the XML itself. The cut mode is skipped when
    /// the device lists no auto-cut option, and a missing feature only produces a trace line, so
    /// construction goes ahead even when the ticket lacks some features.
    /// </summary>
    protected virtual void InitializeCustomTapeTicket(TapeWidth tapeWidth, double labelLength,
                       PaperOrientation paperOrientation, TapeCutMode tapeCutMode, TapeAlignment tapeAlignment, bool isContinuousPaper)
    {
      PrintQueue.Refresh();

      // Same ticket choice as the first constructor: user ticket first, queue default when that is
      // null.
      PrintTicket printTicket = PrintQueue.UserPrintTicket ?? PrintQueue.DefaultPrintTicket;

      SetPaperOrientation(printTicket, paperOrientation);

      InitPrintTicketAndCapabilitiesXml(PrintQueue, printTicket);

      // These setters edit the XML initialised just above, so they must stay after that call.
      this.TapeWidth = tapeWidth;
      this.TapeCutMode = tapeCutMode;
      this.TapelAlignment = tapeAlignment;
      SetPaperSize(tapeWidth, labelLength);
      // Set last, through the base property, which this class backs with GetIsContinuousOption and
      // SetIsContinuousOption.
      this.IsContinuousOption = isContinuousPaper;

    }

    #endregion

    #region Tape Width
    /// <summary>
    /// Gets or sets Tape Width
    /// </summary>
    public TapeWidth TapeWidth
    {
      // Each read parses the current XML with no cached copy, so the value reflects any later edit
      // to PrintTicketXml.
      get { return GetTapeWidth(); }
      // Only this class and its subclasses can change the width, which happens during
      // custom-ticket construction.
      protected set { SetTapeWidth(value); }
    }

    private  TapeWidth GetTapeWidth()
    {
      // tw19 is what the getter returns when the ticket has no DocumentLabelWidth feature.
      TapeWidth tapeWidth = TapeWidth.tw19;

      // Takes the first Option under the DocumentLabelWidth feature; its name attribute holds the
      // selected width.
      XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentLabelWidth']/psf:Option", PrintTicketNamespaceManager);
      if (node != null)
      {
        tapeWidth = XmlOptionToTapeWidth(node.Attributes["name"].Value);
      }
      else
      {
        Trace.WriteLine("GetTapeWidth(): Unable to get DocumentLabelWidth feature from PrintTicket");
      }

      return tapeWidth;
    }

    private  void SetTapeWidth(TapeWidth tapeWidth)
    {
      XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentLabelWidth']/psf:Option", PrintTicketNamespaceManager);
      if (node != null)
      {
        // The existing attribute is overwritten; when the feature is missing, nothing is added and
        // the ticket keeps its previous width.
        node.Attributes["name"].Value = TapeWidthToXmlOption(tapeWidth);
      }
      else
      {
        Trace.WriteLine("SetTapeWidth(): Unable to get DocumentLabelWidth feature from PrintTicket");
      }
    }

    /// <summary>
    /// Determines if device supports specified TapeWidth option
    /// </summary>
    /// <param name="tapeWidth">The TapeWidth option being queried</param>
    /// <returns>True if the TapeWidth option is supported on this device, false - otherwise</returns>
    public bool IsTapeWidthSupported(TapeWidth tapeWidth)
    {
      // Checks the device's capabilities, not the ticket. For example, tw12 becomes Option12mm,
      // and the result is true only if a DocumentLabelWidth Option with exactly that name exists.
      string xmlOption = TapeWidthToXmlOption(tapeWidth);
      XmlNode node =
        PrintCapabilitiesXml.SelectSingleNode(
        String.Format("psf:PrintCapabilities/psf:Feature[@name='ns0000:DocumentLabelWidth']/psf:Option[@name='{0}']",
        xmlOption), PrintCapabilitiesNamespaceManager);

      return (node != null) ? true : false;
    }

    /// <summary>
    /// Virtual together with TapeWidthToXmlOption so a subclass can use other option names.
    /// Override both as a pair, because the getter, the setter and IsTapeWidthSupported all go
    /// through these two methods.
    /// </summary>
    protected virtual TapeWidth XmlOptionToTapeWidth(string value)
    {
      TapeWidth width = TapeWidth.tw19;
      if (value == TapeWidthOption6mm)
      {
        width = TapeWidth.tw6;
      }
      else if (value == TapeWidthOption9mm)
      {
        width = TapeWidth.tw9;
      }
      else if (value == TapeWidthOption12mm)
      {
        width = TapeWidth.tw12;
      }
      else if (value == TapeWidthOption19mm)
      {
        width = TapeWidth.tw19;
      }
      else if (value == TapeWidthOption24mm)
      {
        width = TapeWidth.tw24;
      }
      else
      {
        // An unknown name is logged and read as tw19, the same result as a missing feature.
        Trace.WriteLine(string.Format("XmlOptionToTapeWidth(): unknown value: '{0}'", value));
      }
      return width;
    }

    protected virtual string TapeWidthToXmlOption(TapeWidth value)
    {
      switch (value)
      {
        case TapeWidth.tw6:
          return TapeWidthOption6mm;
        case TapeWidth.tw9:
          return TapeWidthOption9mm;
        case TapeWidth.tw12:
          return TapeWidthOption12mm;
        case TapeWidth.tw19:
          return TapeWidthOption19mm;
        case TapeWidth.tw24:
          return TapeWidthOption24mm;
      }
      // Enum values outside the five listed cases map to an empty option name.
      return string.Empty;
    }
    #endregion

    /// <summary>
    /// Gets or sets Cut Mode (Manual or Auto)
    /// </summary>
    public TapeCutMode TapeCutMode
    {
      // Unlike TapeWidth and TapelAlignment, this setter is public, so callers can change the cut
      // mode after construction.
      get { return GetTapeCutMode(); }
      set { SetTapeCutMode(value); }
    }

    private TapeCutMode GetTapeCutMode()
    {
      var value = TapeCutMode.AutoCut;
      // When the device lists no auto-cut option, the ticket is not read at all and the mode is
      // always reported as AutoCut.
      if (IsAutoCutSupported)
      {
        XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobCutOptions']/psf:Option", PrintTicketNamespaceManager);
        if (node != null)
        {
          value = XmlOptionToTapeCutMode(node.Attributes["name"].Value);
        }
      }
      return value;
    }

    private void SetTapeCutMode(TapeCutMode tapeCutMode)
    {
      // On a device whose capabilities lack the CutAtPageEnd option, this setter does nothing and
      // logs nothing.
      if (IsAutoCutSupported)
      {
        XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobCutOptions']/psf:Option", PrintTicketNamespaceManager);
        if (node != null)
        {
          node.Attributes["name"].Value = TapeCutToXmlOption(tapeCutMode);
        }
        else
        {
          Trace.WriteLine("SetTapeCutMode(): Unable to get JobCutOptions feature from PrintTicket");
        }
      }
    }

    /// <summary>
    /// Checks if the device supports Auto-Cutting feature
    /// </summary>
    public bool IsAutoCutSupported
    {
      get
      {
        // Support requires an Option named CutAtPageEnd under JobCutOptions. A device that lists
        // only ChainMarksAtPageEnd counts as unsupported, so the TapeCutMode getter and setter
        // both skip the ticket on such a device.
        XmlNode node = PrintCapabilitiesXml.SelectSingleNode("psf:PrintCapabilities/psf:Feature[@name='ns0000:JobCutOptions']/psf:Option[@name='" + TapeCutOptionAuto + "']", PrintCapabilitiesNamespaceManager);

        return (node != null) ? true : false;
      }
    }

    //Helper method
    private static TapeCutMode XmlOptionToTapeCutMode(string value)
    {
      // AutoCut is stored as CutAtPageEnd and ChainMarks as ChainMarksAtPageEnd. TapeCutToXmlOption
      // uses the same pairing, so both must change together to keep a value round-tripping.
      TapeCutMode cutMode = TapeCutMode.AutoCut;
      // Any other name falls through to AutoCut without a trace line, unlike the other option
      // parsers in this class.
      switch (value)
      {
        case TapeCutOptionAuto:
          // CutAtPageEnd is read back as AutoCut, matching how TapeCutToXmlOption writes AutoCut.
          cutMode = TapeCutMode.AutoCut;
          break;
        case TapeCutOptionchainMarks:
          cutMode = TapeCutMode.ChainMarks;
          break;
      }
      return cutMode;
    }

    //Helper method
    private static string TapeCutToXmlOption(TapeCutMode value)
    {
      switch (value)
      {
        case TapeCutMode.AutoCut:
          return TapeCutOptionAuto;
        case TapeCutMode.ChainMarks:
          return TapeCutOptionchainMarks;
      }

      // Cut modes other than the two listed map to an empty option name.
      return string.Empty;
    }

    #region LabelAlignment
    /// <summary>
    /// Gets or sets Label Alignment
    /// </summary>
    public TapeAlignment TapelAlignment
    {
      // Protected setter: alignment is fixed when the ticket is built.
      get { return GetTapeAlignment(); }
      protected set { SetTapeAlignment(value); }
    }
    private TapeAlignment GetTapeAlignment()
    {
      // Center is the result when the feature is missing or its option name is unknown.
      var tapeAlignment = TapeAlignment.Center;
   
      XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobLabelAlignment']/psf:Option", PrintTicketNamespaceManager);
      if (node != null)
      {
        tapeAlignment = XmlOptionToTapeAlignment(node.Attributes["name"].Value);
      }
      else
      {
        Trace.WriteLine("GetLabelAlignment(): Unable to get JobLabelAlignment feature from PrintTicket");
      }

      return tapeAlignment;
    }

    private void SetTapeAlignment(TapeAlignment labelAlignment)
    {
      XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobLabelAlignment']/psf:Option", PrintTicketNamespaceManager);
      if (node != null)
      {
        // The setter only overwrites an existing option; it never adds the JobLabelAlignment
        // feature.
        node.Attributes["name"].Value = TapeAlignmentToXmlOption(labelAlignment);
      }
      else
      {
        Trace.WriteLine("SetLabelAlignment(): Unable to get JobLabelAlignment feature from PrintTicket");
      }
    }
    //Helper method
    private static TapeAlignment XmlOptionToTapeAlignment(string value)
    {
      TapeAlignment alignment = TapeAlignment.Center;
      if (value == LabelAlignmentOptionLeft)
      {
        alignment = TapeAlignment.Left;
      }
      else if (value == LabelAlignmentOptionCenter)
      {
        alignment = TapeAlignment.Center;
      }
      else if (value == LabelAlignmentOptionRight)
      {
        alignment = TapeAlignment.Right;
      }
      else
      {
        // An unknown alignment name is logged and read as Center.
        Trace.WriteLine(String.Format("XmlOptionToLabelAlignment: unknown value: '{0}'", value));
      }
      return alignment;
    }
    //Helper method
    private static string TapeAlignmentToXmlOption(TapeAlignment value)
    {
      switch (value)
      {
        case TapeAlignment.Left:
          return LabelAlignmentOptionLeft;
        case TapeAlignment.Center:
          return LabelAlignmentOptionCenter;
        case TapeAlignment.Right:
          return LabelAlignmentOptionRight;
      }

      // Alignments other than the three listed map to an empty option name.
      return string.Empty;
    }
    #endregion

    #region ContinuousPaper option
    /// <summary>
    /// Helper method converting XML Option to a boolean value.
    /// </summary>
    private static bool XmlOptionToContinuousPaper(string value)
    {
      // Only the On option gives true; the Off option and any unknown name give false, and an
      // unknown name is also logged.
      bool isEnabled = false;
      if (value == ContinuousPaperOptionOn)
      {
        isEnabled = true;
      }
      else if (value == ContinuousPaperOptionOff)
      {
        isEnabled = false;
      }
      else
      {
        Trace.WriteLine(String.Format("XmlOptionToContinuousPaper: unknown value: '{0}'", value));
      }
      return isEnabled;
    }

    /// <summary>
    /// helper method converting boolean value to XML Option.
    /// </summary>
    private static string ContinuousPaperToXmlOption(bool value)
    {
      // Every bool maps to one of the two option names, so this helper never returns an empty
      // string.
      return value ? ContinuousPaperOptionOn : ContinuousPaperOptionOff;
    }

    /// <summary>
    /// Base-class override for the continuous-paper setting; it reads the JobContinuousPaper
    /// feature and returns false when that feature is missing.
    /// </summary>
    protected override bool GetIsContinuousOption()
    {
      bool value = false;

      XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobContinuousPaper']/psf:Option", PrintTicketNamespaceManager);
      if (node != null)
      {
        value = XmlOptionToContinuousPaper(node.Attributes["name"].Value);
      }
      else
      {
        Trace.WriteLine("GetIsContinuousOption(): Unable to get JobContinuousPaper feature from PrintTicket");
      }

      return value;
    }

    /// <summary>
    /// Writes the On or Off option name into the existing JobContinuousPaper option; a missing
    /// feature is only logged.
    /// </summary>
    protected override void SetIsContinuousOption(bool value)
    {
      XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:JobContinuousPaper']/psf:Option", PrintTicketNamespaceManager);
      if (node != null)
      {
        node.Attributes["name"].Value = ContinuousPaperToXmlOption(value);
      }
      else
      {
        Trace.WriteLine("SetLabelAlignment(): Unable to get JobContinuousPaper feature from PrintTicket");
      }
    }
    #endregion

    #region TapeCassetColor
    /// <summary>
    /// Gets or sets tape cassette color
    /// </summary>
    public TapeCasetteColor TapeCasetteColor
    {
      // Callers can only read the colour; it is written by the constructor that takes a colour.
      get { return GetTapeCasetteColor(); }
      protected set { SetTapeCasetteColor(value); }
    }
    private TapeCasetteColor GetTapeCasetteColor()
    {
      // BlackOnWhite is the result when the DocumentTapeCassetteColor feature is missing.
      var tapeCasetteColor = TapeCasetteColor.BlackOnWhite;

      XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentTapeCassetteColor']/psf:Option", PrintTicketNamespaceManager);
      if (node != null)
      {
        tapeCasetteColor = XmlOptionToTapeCasetteColor(node.Attributes["name"].Value);
      }
      else
      {
        Trace.WriteLine("GetTapeCasetteColor(): Unable to get DocumentTapeCassetteColor feature from PrintTicket");
      }

      return tapeCasetteColor;
    }

    private void SetTapeCasetteColor(TapeCasetteColor tapeCasetteColor)
    {
      XmlNode node = PrintTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentTapeCassetteColor']/psf:Option", PrintTicketNamespaceManager);
      if (node != null)
      {
        // Overwrites the name attribute of the existing colour option; no feature is created when
        // it is missing.
        node.Attributes["name"].Value = TapeCasetteColorToXmlOption(tapeCasetteColor);
      }
      else
      {
        Trace.WriteLine("SetTapeCasetteColor(): Unable to get DocumentTapeCassetteColor feature from PrintTicket");
      }
    }
    //Helper method
    private static TapeCasetteColor XmlOptionToTapeCasetteColor(string value)
    {
      TapeCasetteColor tapeCasetteColor = TapeCasetteColor.BlackOnWhite;
      // Compares against thirteen option names; any other name is logged and read as BlackOnWhite.
      if (value == TapeCasetteColorOptionBlackOnWhite)
      {
        tapeCasetteColor = TapeCasetteColor.BlackOnWhite;
      }
      else if (value == TapeCasetteColorOptionBlackOnBlue)
      {
        tapeCasetteColor = TapeCasetteColor.BlackOnBlue;
      }
      else if (value == TapeCasetteColorOptionBlackOnRed)
      {
        tapeCasetteColor = TapeCasetteColor.BlackOnRed;
      }
      else if (value == TapeCasetteColorOptionBlackOnSilver)
      {
        tapeCasetteColor = TapeCasetteColor.BlackOnSilver;
      }
      else if (value == TapeCasetteColorOptionBlackOnYellow)
      {
        tapeCasetteColor = TapeCasetteColor.BlackOnYellow;
      }
      else if (value == TapeCasetteColorOptionBlackOnGold)
      {
        tapeCasetteColor = TapeCasetteColor.BlackOnGold;
      }
      else if (value == TapeCasetteColorOptionBlackOnGreen)
      {
        tapeCasetteColor = TapeCasetteColor.BlackOnGreen;
      }
      else if (value == TapeCasetteColorOptionBlackOnFluorescentGreen)
      {
        tapeCasetteColor = TapeCasetteColor.BlackOnFluorescentGreen;
      }
      else if (value == TapeCasetteColorOptionBlackOnFluorescentRed)
      {
        tapeCasetteColor = TapeCasetteColor.BlackOnFluorescentRed;
      }
      else if (value == TapeCasetteColorOptionWhiteOnClear)
      {
        tapeCasetteColor = TapeCasetteColor.WhiteOnClear;
      }
      else if (value == TapeCasetteColorOptionWhiteOnBlack)
      {
        tapeCasetteColor = TapeCasetteColor.WhiteOnBlack;
      }
      else if (value == TapeCasetteColorOptionBlueOnWhite)
      {
        tapeCasetteColor = TapeCasetteColor.BlueOnWhite;
      }
      else if (value == TapeCasetteColorOptionRedOnWhite)
      {
        tapeCasetteColor = TapeCasetteColor.RedOnWhite;
      }
      else
      {
        Trace.WriteLine(String.Format("XmlOptionToTapeCasetteColor(): unknown value: '{0}'", value));
      }
      return tapeCasetteColor;
    }
    //Helper method
    private static string TapeCasetteColorToXmlOption(TapeCasetteColor value)
    {
      // Must list the same thirteen pairs as XmlOptionToTapeCasetteColor; otherwise a colour
      // written here would read back as a different one.
      switch (value)
      {
        case TapeCasetteColor.BlackOnWhite:
          return TapeCasetteColorOptionBlackOnWhite;
        case TapeCasetteColor.BlackOnBlue:
          return TapeCasetteColorOptionBlackOnBlue;
        case TapeCasetteColor.BlackOnRed:
          return TapeCasetteColorOptionBlackOnRed;
        case TapeCasetteColor.BlackOnSilver:
          return TapeCasetteColorOptionBlackOnSilver;
        case TapeCasetteColor.BlackOnYellow:
          return TapeCasetteColorOptionBlackOnYellow;
        case TapeCasetteColor.BlackOnGold:
          return TapeCasetteColorOptionBlackOnGold;
        case TapeCasetteColor.BlackOnGreen:
          return TapeCasetteColorOptionBlackOnGreen;
        case TapeCasetteColor.BlackOnFluorescentGreen:
          return TapeCasetteColorOptionBlackOnFluorescentGreen;
        case TapeCasetteColor.BlackOnFluorescentRed:
          return TapeCasetteColorOptionBlackOnFluorescentRed;
        case TapeCasetteColor.WhiteOnClear:
          return TapeCasetteColorOptionWhiteOnClear;
        case TapeCasetteColor.WhiteOnBlack:
          return TapeCasetteColorOptionWhiteOnBlack;
        case TapeCasetteColor.BlueOnWhite:
          return TapeCasetteColorOptionBlueOnWhite;
        case TapeCasetteColor.RedOnWhite:
          return TapeCasetteColorOptionRedOnWhite;
      }

      // A colour outside the thirteen listed cases maps to an empty option name.
      return string.Empty;
    }
    #endregion

    #region PaperOrientation
    /// <summary>
    /// Label orientation - portrait or landscape
    /// </summary>
    public PaperOrientation PaperOrientation
    {
      // Unlike the other features, orientation is read and written on the PrintTicket object
      // rather than through PrintTicketXml.
      get { return GetPaperOrientation(PrintTicket); }
      set { SetPaperOrientation(PrintTicket,value); }
    }

    private static PaperOrientation GetPaperOrientation(PrintTicket printTicket)
    {
      // Any orientation other than Portrait, including a null value or the reverse orientations,
      // is reported as Landscape.
      if (printTicket.PageOrientation == PageOrientation.Portrait)
      {
        return PaperOrientation.Portrait;
      }
      else
      {
        return PaperOrientation.Landscape;
      }
    }

    private static void SetPaperOrientation(PrintTicket printTicket, PaperOrientation paperOrientation)
    {
     
      // Only Portrait and Landscape are ever written; every non-Portrait value becomes Landscape.
      if (paperOrientation == PaperOrientation.Portrait)
      {
        printTicket.PageOrientation = PageOrientation.Portrait;
      }
      else
      {
        printTicket.PageOrientation = PageOrientation.Landscape;
      }
    }
    #endregion

    #region Constants

    //Tape Width Constants
    private const string TapeWidthOption6mm = "ns0000:Option6mm";
    private const string TapeWidthOption9mm = "ns0000:Option9mm";
    private const string TapeWidthOption12mm = "ns0000:Option12mm";
    /// <summary>
    /// Both XmlOptionToTapeWidth and TapeWidthToXmlOption use this constant for tw19, so changing
    /// it changes how tw19 is read, written and checked for support.
    /// </summary>
    private const string TapeWidthOption19mm = "ns0000:Option18mm";
    private const string TapeWidthOption24mm = "ns0000:Option24mm";

    //Cut Mode Constants
    private const string TapeCutOptionAuto = "ns0000:CutAtPageEnd";
    /// <summary>
    /// This is the option used for TapeCutMode.ChainMarks. AutoCut uses TapeCutOptionAuto.
    /// </summary>
    private const string TapeCutOptionchainMarks = "ns0000:ChainMarksAtPageEnd";

    //Label Alignment Constants
    private const string LabelAlignmentOptionLeft = "ns0000:LeftAligned";
    /// <summary>
    /// Setters write these names into the ticket unchanged, and getters match them with exact,
    /// case-sensitive string comparison.
    /// </summary>
    private const string LabelAlignmentOptionCenter = "ns0000:Centered";
    private const string LabelAlignmentOptionRight = "ns0000:RightAligned";

    // Continuous Label constants
    private const string ContinuousPaperOptionOn = "ns0000:OptionON";
    /// <summary>
    /// These two names are the only values XmlOptionToContinuousPaper recognises.
    /// </summary>
    private const string ContinuousPaperOptionOff = "ns0000:OptionOFF";

    //Tape Color Constants
    private const string TapeCasetteColorOptionBlackOnWhite = "ns0000:BlackOnWhite";
    /// <summary>
    /// Each colour name is used by both colour helpers, so a change here affects both reading and
    /// writing the colour.
    /// </summary>
    private const string TapeCasetteColorOptionBlackOnBlue = "ns0000:BlackOnBlue";
    private const string TapeCasetteColorOptionBlackOnRed = "ns0000:BlackOnRed";
    private const string TapeCasetteColorOptionBlackOnSilver = "ns0000:BlackOnSilver";
    private const string TapeCasetteColorOptionBlackOnYellow = "ns0000:BlackOnYellow";
    private const string TapeCasetteColorOptionBlackOnGold = "ns0000:BlackOnGold";
    private const string TapeCasetteColorOptionBlackOnGreen = "ns0000:BlackOnGreen";
    private const string TapeCasetteColorOptionBlackOnFluorescentGreen = "ns0000:BlackOnFluorescentGreen";
    private const string TapeCasetteColorOptionBlackOnFluorescentRed = "ns0000:BlackOnFluorescentRed";
    private const string TapeCasetteColorOptionWhiteOnClear = "ns0000:WhiteOnClear";
    private const string TapeCasetteColorOptionWhiteOnBlack = "ns0000:WhiteOnBlack";
    private const string TapeCasetteColorOptionBlueOnWhite = "ns0000:BlueOnWhite";
    private const string TapeCasetteColorOptionRedOnWhite = "ns0000:RedOnWhite";
    #endregion
  }
}
