/*
 * Prints on label printers by choosing how labels and copies are split into native print jobs,
 * then sending each label as a bitmap with an XML print ticket. Print picks the job layout from
 * PrintHelper.CanGroup and the collate and copies settings. Each PrintAsOneJob call adds pages
 * with AddLabelToPrintJob and closes them with EndPrintJob, so each call is one job.
 * GetLabelOffsets narrows the base offsets. GetPrintTicket is virtual, so a subclass can supply a
 * different ticket and keep the same printing path.
 */
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.NativeLibraries.Common;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Windows.Printers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Runtime.InteropServices;
using System.Xml;

namespace DYMO.LabelAPI.Windows
{
    internal class LabelWriterPrintDecorator : BaseLabelWriterPrintDecorator
    {
        public LabelWriterPrintDecorator(string printerName)
            : base(printerName)
        {
        }

        public override DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom)
        {
            DYMOPoint point = base.GetLabelOffsets(label, out custom);

            // Custom offsets on portrait labels keep only their X part, so an offset of (0.2, 0.1)
            // becomes (0.2, 0).
            if(custom && label.Orientation == ELabelOrientation.Portrait && point.Y != 0)
            {
                // vertical offset is not supported for portrait labels
                point = new DYMOPoint(point.X, 0);
            }

            return point;
        }

        public override async Task Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            if (PrintHelper.CanGroup(labels))
            {
                // Uncollated copies in a groupable job are expanded into the label list and the
                // count is reset to 1, so labels A and B with 3 copies print as A, A, A, B, B, B
                // in one job. The change to printParam.Copies is also visible to the caller.
                if (!printParam.Collate && printParam.Copies > 1)
                {
                    labels = labels.ToList()
                                   .SelectMany(x => Enumerable.Repeat(x, printParam.Copies))
                                   .ToList();
                    printParam.Copies = 1;
                }

                await PrintAsOneJob(communication, labels, printParam, resolution);
            }
            else
            {
                // Without grouping, collated copies are made by looping: each pass sends every
                // label as its own single-label job with Copies set to 1, giving A, B, A, B for
                // two copies.
                if (printParam.Collate)
                {
                    int copies = printParam.Copies;
                    printParam.Copies = 1;
                    for (int i = 0; i < copies; i++)
                    {
                        foreach (var label in labels)
                        {
                            await PrintAsOneJob(communication, new List<ILabel<ILayoutManager>>() { label }, printParam, resolution);
                        }
                    }
                }
                else
                {
                    // Uncollated, ungrouped labels each get their own job and keep
                    // printParam.Copies, so the ticket carries the copy count.
                    foreach (var label in labels)
                    {
                        await PrintAsOneJob(communication, new List<ILabel<ILayoutManager>>() { label }, printParam, resolution);
                    }
                }
            }
        }

        /// <summary>
        /// Offsets and bitmap come from this decorator's own overridable methods.
        /// GetOffsetFix(label) is subtracted in printer pixels before the rescale to 96 dpi, and a
        /// custom offset sends a zero point instead.
        /// </summary>
        public override async Task PrintAsOneJob(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            try
            {
                foreach (var label in labels)
                {
                    bool isCustomOffset;
                    DYMOPoint offsets = ResolutionHelper.ToPixelFromInches(GetLabelOffsets(label, out isCustomOffset), resolution);
                    using (var labelImage = await GetLabelBitmap(label, resolution, offsets, printParam.Mirror))
                    using (var labelBitmap = labelImage.ToBitmap())
                    {
                        // Set printing parameters specific for this label
                        PrintParamsHelper.ApplyLabelSpecificParams(printParam, label.LabelInfo, communication);

                        // The GDI bitmap from GetHbitmap is owned here and is freed by
                        // DeleteObject in the finally after the native call.
                        IntPtr hBmpGraph = labelBitmap.GetHbitmap();
                        PrintQueue printQueue = ((communication.PrinterCommunicationDecorator as PrinterCommunicationDecorator).PrintQueue);
                        BasePrintTicket printTicket = GetPrintTicket(printQueue, label, printParam);

                        XmlDocument doc = new XmlDocument();
                        doc.Load(printTicket.PrintTicket.GetXmlStream());

                        try
                        {
                            if (isCustomOffset)
                            {
                                offsets = new DYMOPoint();
                            }
                            else
                            {
                                // The bitmap was made in 96 dpi, correct the offset before printing
                                offsets = ResolutionHelper.ToPixelFromInches(ResolutionHelper.ToInchFromPixel(offsets - GetOffsetFix(label), resolution), new Resolution(96));
                            }

                            DYMOPrinting.AddLabelToPrintJob(communication.PrinterName, hBmpGraph, doc.OuterXml, offsets.X, offsets.Y);
                        }
                        finally
                        {
                            DeleteObject(hBmpGraph);
                        }
                    }
                }
            }
            finally
            {
                DYMOPrinting.EndPrintJob();
            }
        }

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        protected virtual BasePrintTicket GetPrintTicket(PrintQueue printQueue, ILabel<ILayoutManager> label, PrintParameters prms)
        {
            // The media type follows the durable flag; quality, density, copies and collate come
            // from the parameters, and orientation comes from the label.
            return new LabelWriterPrintTicket(printQueue, label)
            {
                MediaType = prms.IsDurable ? EMediaType.DURABLE : EMediaType.LABEL,
                PrintQuality = prms.PrintQuality,
                Copies = prms.Copies,
                PrintDensity = prms.PrintDensity,
                Orientation = label.Orientation,
                Collate = prms.Collate,
            };
        }
    }
}
