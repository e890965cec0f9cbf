/*
 * Command stream for a tape labeler that takes its cut option from the job. It emits the
 * separation between pages at the start of the next page: every page after the first opens with a
 * form feed followed by a cut or chain marks. Each page also carries leader and trailer lengths
 * taken from the base padding. HandleEndDoc sends nothing if no page was started; otherwise it
 * ends with chain marks or an auto-cut, depending on PrintChainMarksAtDocEnd.
 */
using DYMO.LabelAPI.Interfaces;
using DYMO.PrinterCommands;
using static DYMO.LabelAPI.PortablePrinterDriver.JobProperty;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
  internal class MobileLabelerPrinterDriver : BaseLabelManagerPrinterDriver
  {
    /// <summary>
    /// Set when the first page header is sent, so a document with no pages emits no end-of-job
    /// commands.
    /// </summary>
    private bool _jobDidStart;

    /// Constructors

    public MobileLabelerPrinterDriver(JobProperty jobProperty) :
      base(jobProperty)
    {
      SupportAutoCut = true;
      CutOptions = jobProperty.CutOptions;
    }

    /// Methods

    public override void HandleStartPage(PageProperty pageProperty)
    {
      if (_pageNumber <= 1)
      {
        SetPrefix();
        SetStartPrintJob();
        _jobDidStart = true;
      }

      if (_pageNumber > 1)
      {
        SetFormFeed();
        if (CutOptions == ECutOption.coCut && SupportAutoCut)
        {
          SetCutCommand(ECutOption.coCut);
        }
        else
        {
          SetCutCommand(ECutOption.coChainMarks);
        }
      }

      if (HorizontalResolution > MinPageLine)
      {
        SetLabelHeight();
      }

      SetLabelIndex();
      // With base padding on 12 mm tape, align offset 34 gives (int)(34 * 300 / 96 + 0.5) = 106.
      // So MinLeader is 106 and NormalLeader is (106 / 2) * 3 = 159, giving a leader of 53 and a
      // trailer of 159.
      SetLabelLeader(NormalLeader - MinLeader);
      SetLabelTrailer(AlignedLeader);
      SetPrintDataHeader();
    }
    
    public override void HandleEndPage()
    {
      _pageNumber++;
    }

    public override void HandleEndDoc()
    {
      if (!_jobDidStart)
      {
        return;
      }

      if (PrintChainMarksAtDocEnd)
      {
        SetCutCommand(ECutOption.coChainMarks);
      }
      SetFormFeed();
      // Chain marks at the document end replace the final auto-cut rather than adding to it.
      if (SupportAutoCut && !PrintChainMarksAtDocEnd)
      {
        SetCutCommand(ECutOption.coCut);
      }
      SetEndPrintJob();
    }

    private void SetPrefix()
    {
      // All commands can have an optional sequence number 
      // prefix that is one to three characters long followed by a space.
      SendCommand(new byte[]{ 1 });
    }

    private void SetLabelLeader(int length)
    {
      SendCommand(new LabelLeaderCommand(length));
    }

    private void SetLabelTrailer(int length)
    {
      SendCommand(new LabelTrailerCommand(length));
    }
  }
}
