using System;
using System.IO;
using DYMO.LabelAPI.Interfaces;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
  internal abstract partial class BaseLabelManagerPrinterDriver : BasePrinterDriver
  {
    /// Fields

    static private UInt32 CutRequestCounter;
    static private UInt32 CutCounter;

    protected bool SupportAutoCut;
    protected const int MinPageLine = 32;
    protected int NormalLeader;
    protected int MinLeader;
    protected int AlignedLeader;
    protected ECutOption CutOptions;
    protected ETapeWidth TapeWidth;

    public BaseLabelManagerPrinterDriver(JobProperty jobProperty) :
      base(jobProperty, new ErrorDiffusionHalftoning(jobProperty.ImageType, EImageFormat.itBW, EBitOrder.HighestBitHighestPixel))
  {
      TapeWidth = jobProperty.TapeWidth;
      CutOptions = ECutOption.coChainMarks;

      // The counters are static and shared by all tape drivers. A new driver lifts the request
      // count up to the cut count.
      if (CutRequestCounter < CutCounter)
      {
        CutRequestCounter = CutCounter;
      }

      SetLabelPadding();
    }

    /// Methods

    protected void SetCutCommand(ECutOption cutOption)
    {
      // Only chain marks advance the counters. A real cut leaves them unchanged.
      if (cutOption == ECutOption.coChainMarks)
      {
        if (CutRequestCounter == CutCounter)
        {
          CutRequestCounter++;
        }
        CutCounter++;
      }

      SendCommand(new CutCommand(cutOption));
    }

    // Returns the total length of the tape not occupied by the label or chain marks. This length is divided evenly
    // at the leading and trailing edge of the label to center the printed text and graphics.
    // All tape widths have a total align offset value that is equal to the number of unprintable dot lines.
    protected void SetLabelPadding()
    {
      // Converts 96-dpi dots to 300-dpi dots and rounds. For example, 50 becomes 156.
      int totalPadding = (int)(this.GetTotalAlignOffset() * (300.0 / 96.0) + 0.5);
      int sideBorder = 300 / 16;

      // The padding is never less than 300 / 16 = 18 dots.
      if (totalPadding < sideBorder)
      {
        totalPadding = sideBorder;
      }

      MinLeader = totalPadding;
      // Integer halving first. For example, 156 gives 78 * 3 = 234.
      NormalLeader = (totalPadding / 2) * 3;  // accounts for chain marks
      AlignedLeader = (int)(NormalLeader + 0.5);
    }

    protected virtual uint GetTotalAlignOffset()
    {
      switch (TapeWidth)
      {
        case ETapeWidth.twAuto:
          // Auto must be resolved to a concrete width before a driver is built.
          throw new IOException("Tapewidth Auto is not valid");
        case ETapeWidth.tw6mm:
          return 50;
        case ETapeWidth.tw9mm:
          return 34;
        case ETapeWidth.tw12mm:
          return 34;
        case ETapeWidth.tw19mm:
          return 13;
        case ETapeWidth.tw24mm:
        case ETapeWidth.tw36mm:
          return 0;
        default:
          throw new IOException(string.Format("Unknown tape width: {0}", TapeWidth));
      }
    }
  }
}
