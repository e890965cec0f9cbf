/*
 * Command stream for the LabelWriter driver. The first page sends the job header with density,
 * quality, speed (only with high-speed support) and media, plus roll selection on twin units.
 * Every page then sends label length, a recomputed height, the index and the data header. Each
 * raster line is fitted to Height / 8 bytes. Pages end with a short form feed, and the document
 * ends with a full form feed and the end-of-job command. Pixels are packed lowest bit first.
 */
using DYMO.PrinterCommands;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
  internal class LabelWriterPrinterDriver : BasePrinterDriver
  {
    public EPrintDensity PrintDensity { get; set; }
    public EPrintQuality PrintQuality { get; set; }
    public EPrintSpeed PrintSpeed { get; set; }
    public bool SupportHighSpeed { get; set; }
    public EPaperType PaperType { get; set; }
    public EMediaType MediaType { get; set; }
    public EPrintRoll PrintRoll { get; set; }
    /// <summary>
    /// Only true adds the roll-selection command to the job header.
    /// </summary>
    public bool IsTwin { get; set; }

    public LabelWriterPrinterDriver(JobProperty jobProperty, bool isTwin):
      base(jobProperty, new ErrorDiffusionHalftoning(jobProperty.ImageType, EImageFormat.itBW, EBitOrder.LowestBitLowestPixel))
    { 
      IsTwin = isTwin;
      PrintQuality = jobProperty.PrintQuality;
      PaperType = EPaperType.DieCut;
      PrintDensity = EPrintDensity.Normal;
      MediaType = jobProperty.MediaType;
      PrintSpeed = jobProperty.PrintSpeed;
      SupportHighSpeed = jobProperty.SupportHighSpeed;
      PrintRoll = jobProperty.PrintRoll;
    }

    public override void HandleStartPage(PageProperty pageProperty)
    {
      if (_pageNumber <= 1)
      {
        SetStartPrintJob();
        SetPrintDensity();
        SetPrintQuality();
        SetPrintSpeed();
        SetPrintMedia();

        if (IsTwin)
          SelectRoll();
      }

      if (PaperType == EPaperType.Continuous)
      {
        // Continuous paper sends length 0xFFFF (65535); die-cut paper, which the constructor sets
        // by default, sends 0.
        SetLabelLength(byte.MaxValue << 8 | byte.MaxValue);
      }
      else
      {
        SetLabelLength(0);
      }

      SetLabelHeight();
      SetLabelIndex();
      SetPrintDataHeader();
    }

    public override void HandleProcessRasterLine(byte[] lineBuffer)
    {
      SendCommand(GetRasterLineData(lineBuffer));
    }

    public override void HandleEndPage()
    {
      _pageNumber++;
      SetShortFormFeed();
    }

    public override void HandleEndDoc()
    {
      SetFormFeed();
      SetEndPrintJob();
    }

    /// Methods

    private void SetPrintDensity()
    {
      SendCommand(new LWPrintDensityCommand(PrintDensity));
    }

    private void SetPrintQuality()
    {
      SendCommand(new PrintQualityCommand(PrintQuality));
    }

    private void SetPrintSpeed()
    {
      // Printers without high-speed support get no speed command at all.
      if (!SupportHighSpeed)
      {
        return;
      }

      SendCommand(new PrintSpeedCommand(PrintSpeed));
    }

    private void SetPrintMedia()
    {
      SendCommand(new MediaTypeCommand(MediaType));
    }

    private void SelectRoll()
    {
      SendCommand(new RollCommand(PrintRoll));
    }

    private void SetLabelLength(int length)
    {
      SendCommand(new LabelLengthCommand(length));
    }
  }
}
