/*
 * Prints labels on tape printers by rendering each label to a bitmap, passing it with an XML print
 * ticket to the native DYMOPrinting job, and closing the job afterwards. Print and PrintAsOneJob
 * run the same steps for each label. They turn the offsets from inches into printer pixels, render
 * the bitmap, apply label-specific parameters, build the ticket, rescale or zero the offsets and
 * add the page. Print uses this class's own offset and bitmap methods. PrintAsOneJob asks the
 * communication object for them and also subtracts GetOffsetFix. Both assume the communication's
 * decorator is a PrinterCommunicationDecorator, whose PrintQueue feeds the ticket.
 */
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.NativeLibraries.Common;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Windows.Printers;
using System;
using System.Collections.Generic;
using System.Printing;
using System.Runtime.InteropServices;
using System.Xml;

namespace DYMO.LabelAPI.Windows
{
    internal class LabelManagerPrintDecorator : BasePrintDecorator
    {
        /// <summary>
        /// Reports a zero point and no custom offset, so callers take the rescaling branch, and
        /// zero stays zero after conversion.
        /// </summary>
        public override DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom)
        {
            custom = false;
            return new DYMOPoint();
        }

        /// <summary>
        /// Renders a trimmed bitmap that honours the mirror flag; this implementation does not use
        /// the offsets argument.
        /// </summary>
        public override async Task<IDYMOBitmap> GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored)
        {
            return BitmapFactory.CreateTrimmed(label, resolution, isMirrored, false);
        }

        public override async Task Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            // The outer finally ends the native print job even when rendering or adding a label
            // throws, so a failed run does not leave the job open.
            try
            {
                foreach (var label in labels)
                {
                    bool isCustomOffset = false;
                    DYMOPoint offsets = ResolutionHelper.ToPixelFromInches(GetLabelOffsets(label, out isCustomOffset), resolution);
                    using (var labelImage = await GetLabelBitmap(label, resolution, offsets, printParam.Mirror))
                    using (var labelBitmap = labelImage.ToBitmap())
                    {
                        // Set printing parameters specific for this label
                        PrintParamsHelper.ApplyLabelSpecificParams(printParam, label.LabelInfo, communication);

                        // GetHbitmap creates a separate GDI bitmap that the caller owns; the inner
                        // finally frees it with DeleteObject after the native call has used it.
                        IntPtr hBmpGraph = labelBitmap.GetHbitmap();
                        PrintQueue printQueue = ((communication.PrinterCommunicationDecorator as PrinterCommunicationDecorator).PrintQueue);
                        // The ticket is built after ApplyLabelSpecificParams so it sees any
                        // label-specific changes made to printParam.
                        BasePrintTicket printTicket = GetPrintTicket(printQueue, label, printParam);

                        XmlDocument doc = new XmlDocument();
                        // The ticket's XML stream is parsed only so its OuterXml string can be
                        // handed to the native job.
                        doc.Load(printTicket.PrintTicket.GetXmlStream());

                        try
                        {
                            // A custom offset sends a zero point to the native call; otherwise the
                            // pixel offset is rescaled, e.g. 30 px at 300 dpi is 0.1 in and
                            // becomes 9.6 px at 96 dpi.
                            if (isCustomOffset)
                            {
                                offsets = new DYMOPoint();
                            }
                            else
                            {
                                // The bitmap was made in 96 dpi, correct the offset before printing
                                offsets = ResolutionHelper.ToPixelFromInches(ResolutionHelper.ToInchFromPixel(offsets, resolution), new Resolution(96));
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

        /// <summary>
        /// Same steps as Print, but the offsets and bitmap come from the communication object, and
        /// GetOffsetFix(label) is subtracted in printer pixels before the 96 dpi rescale.
        /// </summary>
        public override async Task PrintAsOneJob(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            var offsets = new DYMOPoint();
            bool isCustomOffset;

            try
            {
                foreach (var label in labels)
                {
                    offsets = ResolutionHelper.ToPixelFromInches(communication.GetLabelOffsets(label, out isCustomOffset), resolution);
                    using (var labelImage = communication.GetLabelBitmap(label, resolution, offsets, printParam.Mirror))
                    using (var labelBitmap = labelImage.ToBitmap())
                    {
                        // Set printing parameters specific for this label
                        PrintParamsHelper.ApplyLabelSpecificParams(printParam, label.LabelInfo, communication);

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

        /// <summary>
        /// Builds a LabelManagerPrintTicket for centred, non-continuous tape.
        /// label.LabelInfo.PaperInfo must implement IContinuousPaperInfo, since otherwise the
        /// as-cast gives null and reading TapeWidth throws.
        /// </summary>
        protected virtual BasePrintTicket GetPrintTicket(PrintQueue printQueue, ILabel<ILayoutManager> label, PrintParameters prms)
        {
            var printTicket = new LabelManagerPrintTicket(printQueue, label)
            {
                Copies = prms.Copies,
                Orientation = label.Orientation,
                TapeWidth = (label.LabelInfo.PaperInfo as IContinuousPaperInfo).TapeWidth,
                IsContinuousOption = false,
                TapeAlignment = ETapeAlignment.Center,
                Collate = prms.Collate,
            };

            // Chain marks are set only when requested; otherwise CutOption keeps whatever value
            // the ticket starts with.
            if (prms.UseChainMarks)
            {
                printTicket.CutOption = NativeLibraries.Common.ECutOption.coChainMarks;
            }

            return printTicket;
        }
    }
}
