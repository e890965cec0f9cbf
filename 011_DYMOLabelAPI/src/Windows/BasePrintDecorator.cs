/*
 * Turns labels into print jobs by rendering each one to a bitmap and adding it to a Windows print
 * job through the DYMOPrinting helper. Print decides how labels and copies are split into jobs,
 * then calls PrintAsOneJob once per job. For every label, PrintAsOneJob gets the offsets, the
 * bitmap and a print ticket from the communication object and from the subclass's GetPrintTicket.
 * It always ends the job, even when a label fails. Subclasses supply only the printer-specific
 * print ticket.
 */
using DYMO.CrossPlatform.Common.Windows.Extensions;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Windows.Printers;
using DYMO.LabelAPI.Windows.Skia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace DYMO.LabelAPI.Windows
{
  internal abstract class BasePrintDecorator : IPrintDecorator
  {
    [DllImport("gdi32.dll")]
    public static extern bool DeleteObject(IntPtr hObject);

    protected abstract BasePrintTicket GetPrintTicket(System.Printing.PrintQueue printQueue, ILabel<ILayoutManager> label, PrintParameters prms);

    /// <summary>
    /// Print changes the caller's printParam: Copies can be set to 1, and callers see that
    /// afterwards.
    /// </summary>
    public void Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels,
      PrintParameters printParam, IResolution resolution)
    {
      if (PrintHelper.CanGroup(labels))
      {
        {
          // If labels can be grouped and copies are not collated, each label is repeated and the
          // job is sent once with Copies = 1. For example, labels A,B with 3 copies become
          // A,A,A,B,B,B. When the copies are collated, Copies stays as it is and goes out with the
          // single job.
          if (!printParam.Collate && printParam.Copies > 1)
          {
            labels = labels.ToList().SelectMany(x => Enumerable.Repeat(x, printParam.Copies)).ToList();
            printParam.Copies = 1;
          }
        }
        PrintAsOneJob(communication, labels, printParam, resolution);
      }
      else
      {
        // If labels cannot be grouped, each label becomes its own job. With collation, the whole
        // set is looped Copies times with Copies forced to 1, giving A,B,A,B,A,B for 3 copies.
        // Without collation, each job keeps the original Copies value.
        if (printParam.Collate)
        {
          var copies = printParam.Copies;
          printParam.Copies = 1;
          for (int i = 0; i < copies; i++)
            foreach (ILabel<ILayoutManager> label in labels)
            {
              PrintAsOneJob(communication, new List<ILabel<ILayoutManager>>() { label }, printParam, resolution);
            }
        }
        else
        {
          foreach (ILabel<ILayoutManager> label in labels)
          {
            {
              PrintAsOneJob(communication, new List<ILabel<ILayoutManager>>() { label }, printParam, resolution);
            }
          }
        }
      }
    }

    public void PrintAsOneJob(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels,
      PrintParameters printParam, IResolution resolution)
    {
      try
      {
        // Every label is added to the same job, and that job is closed only once, in the outer
        // finally.
        foreach (var label in labels)
        {
          var offset = communication.GetLabelOffsets(label, out bool customOffset);

          var topLeftOffsetPixel = offset.ToPixelFromInches(resolution);

          using (DYMOBitmap dymoBitmap = communication.GetLabelBitmap(label, resolution, topLeftOffsetPixel, printParam.Mirror))
          using (var image = dymoBitmap.ToBitmap())
          {
            // The label's parameters are applied before the ticket is built, so GetPrintTicket
            // sees values specific to that label.
            printParam.ApplyLabelSpecificParams(label.LabelInfo, communication);

            // GetHbitmap creates a GDI handle that the bitmap does not own. The inner finally
            // releases it with DeleteObject even if adding the label throws.
            IntPtr ip = image.GetHbitmap();
            var device = (communication.PrinterCommunicationDecorator as PrinterCommunicationDecorator).PrintQueue;
            var ticket = GetPrintTicket(device, label, printParam);

            var printTicketXml = new XmlDocument();
            printTicketXml.Load(ticket.PrintTicket.GetXmlStream());

            try
            {
              // A custom offset is already part of the rendered bitmap, so the job gets a zero
              // offset. Otherwise the offset fix is subtracted and the result is rescaled from the
              // printer resolution to 96 dpi. For example, at 300 dpi a 150 px offset with no fix
              // is 0.5 inch, which becomes 48 px.
              if (customOffset)
              {
                topLeftOffsetPixel = new DYMOPoint(); //all zeros
              }
              else
              {
                topLeftOffsetPixel = (topLeftOffsetPixel - communication.GetOffsetFix(label)).ToInchFromPixel(resolution).
                    ToPixelFromInches(new Resolution(96f));
              }
              Printers.DYMOPrinting.AddLabelToPrintJob(communication.PrinterName, ip, printTicketXml.OuterXml, topLeftOffsetPixel.X, topLeftOffsetPixel.Y);
            }
            finally
            {
              DeleteObject(ip);
            }
          }
        }


      }
      finally
      {
        Printers.DYMOPrinting.EndPrintJob();
      }
    }
  }
}
