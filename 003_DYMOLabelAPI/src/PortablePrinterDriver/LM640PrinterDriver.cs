/*
 * Emits the command stream for one tape printer model on top of BaseLabelManagerPrinterDriver. The
 * job header, print density and copy count are sent once, on the first page. Every page then gets
 * a label index, length and data header. Each page end sends either an auto-cut or chain marks.
 * This class's own align offsets per tape width replace the base values when the base constructor
 * sets up leader padding.
 */
using System;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
  class LM640PrinterDriver : BaseLabelManagerPrinterDriver
  {
    private bool _multipleCopies;

    /// Constructors

    public LM640PrinterDriver(JobProperty jobProperty) :
      base(jobProperty)
    {
      SupportAutoCut = true;
    }

    /// <summary>
    /// Unprintable dot lines per tape width. Widths not listed here, including 36 mm, throw.
    /// </summary>
    protected override uint GetTotalAlignOffset()
    {
      switch (TapeWidth)
      {
        case ETapeWidth.tw6mm:
          return 48;
        case ETapeWidth.tw9mm:
          return 32;
        case ETapeWidth.tw12mm:
          return 32;
        case ETapeWidth.tw19mm:
          return 8;
        case ETapeWidth.tw24mm:
          return 0;
        default:
          throw new ArgumentException(string.Format("Unknown tape width: {0}", TapeWidth));
      }
    }

    public override void HandleStartPage(PageProperty pageProperty)
    {
      if (_pageNumber <= 1)
      {
        SetStartPrintJob();
        SetPrintDensity();
        SetNumCopies(pageProperty.NumCopies);
        // Remembered for HandleEndDoc, which skips the final cut when more than one copy was
        // requested.
        _multipleCopies = pageProperty.NumCopies > 1;
      }

      // Height is recomputed only when the page length exceeds MinPageLine (32); otherwise the
      // previous page's height, initially 0, is kept.
      if (HorizontalResolution > MinPageLine)
      {
        SetLabelHeight();
      }
      SetLabelIndex();
      SetLabelLength();
      SetPrintDataHeader();
    }

    public override void HandleEndPage()
    {
      if (CutOptions == ECutOption.coCut && SupportAutoCut)
      {
        SetCutCommand(ECutOption.coCut);
      }
      else
      {
        SetCutCommand(ECutOption.coChainMarks);
      }

      _pageNumber++;
    }

    public override void HandleEndDoc()
    {
      // A single-copy job that separated its labels with chain marks gets one auto-cut at the end.
      if (!_multipleCopies && SupportAutoCut && CutOptions == ECutOption.coChainMarks)
      {
        SetCutCommand(ECutOption.coCut);
      }
      SetEndPrintJob();
    }

    /// Methods

    private void SetPrintDensity()
    {
      SendCommand(new LMPrintDensityCommand(100));
    }

    private void SetNumCopies(int numCopies)
    {
      SendCommand(new CopiesCommand(numCopies));
    }

    private void SetLabelLength()
    {
      SendCommand(new LabelLengthCommand(HorizontalResolution));
    }
  }
}
