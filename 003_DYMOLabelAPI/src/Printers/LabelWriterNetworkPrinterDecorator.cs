/*
 * Converts labels into printer data and sends it to a networked LabelWriter, either as one
 * combined job or as one job per label. Print decides the grouping and copy handling.
 * PrintAsOneJob converts the labels and sends them with the printer lock required.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common;

namespace DYMO.LabelAPI.Printers
{
  internal class LabelWriterNetworkPrinterDecorator : BaseLabelWriterPrintDecorator
  {
    internal LabelWriterNetworkPrinterDecorator(string printerName) :
      base(printerName)
    {
    }

    public override async Task Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
    {
      if (PrintHelper.CanGroup(labels))
      {
        // Uncollated copies become repeated labels. For example, labels A, B with Copies 3 become
        // A, A, A, B, B, B, and Copies is set to 1 so the data is not multiplied again.
        if (!printParam.Collate && printParam.Copies > 1)
        {
          labels = labels.ToList().SelectMany(x => Enumerable.Repeat(x, printParam.Copies)).ToList();
          printParam.Copies = 1;
        }
        PrintAsOneJob(communication, labels, printParam, resolution);
      }
      else
      {
        // Collated copies are sent as separate one-label jobs in order. For example, A, B with
        // Copies 3 gives A, B, A, B, A, B, each with Copies 1.
        if (printParam.Collate)
        {
          var copies = printParam.Copies;
          printParam.Copies = 1;
          for (int i = 0; i < copies; i++)
          {
            foreach (var label in labels)
            {
              var labelList = new List<ILabel<ILayoutManager>> { label };
              await PrintAsOneJob(communication, labelList, printParam, resolution);
            }
          }
        }
        else
        {
          foreach (var label in labels)
          {
            var labelList = new List<ILabel<ILayoutManager>> { label };
            await PrintAsOneJob(communication, labelList, printParam, resolution);
          }
        }
      }

      return;
    }

    public override async Task PrintAsOneJob(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
    {
      try
      {
        var labelArray = labels as ILabel<ILayoutManager>[] ?? labels.ToArray();
        var converter = new PRNConverterHelpers();
        byte[] prnData = await converter.GetPrintData(labelArray, printParam.PrinterModel, printParam, resolution);
        // The communication must be a LabelWriterNetworkCommunication. Any exception, including
        // from the cast or the conversion, is logged and swallowed. Status is refreshed only after
        // a successful send.
        if (await ((LabelWriterNetworkCommunication)communication).SendDataToPrinter(prnData, prnData.Length, true))
        {
          await communication.UpdatePrinterStatus();
        }
      }
      catch (Exception ex)
      {
        DYMOLog.Info(ex.Message);
      }
    }
  }
}
