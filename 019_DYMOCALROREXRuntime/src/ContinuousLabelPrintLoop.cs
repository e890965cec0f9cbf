/*
 * Supplies the continuous-label parts of the print loop: the paper's size and offset, mirroring
 * for right-to-left text, the print ticket for each printer family, and the render parameters with
 * length limits. GetPaperInfo is the one place the paper is resolved, and the offset and
 * LabelWriter ticket both rely on it. Page length comes from the label's own layout through
 * GetLabelLength, so each page ticket is sized to the content rather than to a fixed paper length.
 */
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using DYMO.Common;
using DYMO.CALROREX.Runtime.PrinterSupport;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Print loop for continuous labels (LabelWriter continuous rolls, tape and DZ printers). The
    /// page is as long as the laid-out label, leader and trailer included.
    /// </summary>
    internal class ContinuousLabelPrintLoop : LabelPrintLoop
    {
        /// <summary>
        /// The same object as the base class's label, held with its continuous type so its length
        /// methods can be called without a cast.
        /// </summary>
        private readonly ContinuousLabel _label;

        public ContinuousLabelPrintLoop(ContinuousLabel label, Printer printer, LabelPrintParams printParams)
            : base(label, printer, printParams)
        {
            _label = label;
        }

        /// <summary>
        /// The paper is looked up in this order: custom paper stored in the label info, then the DZ
        /// printer's consumable of that name, then the printer's continuous paper table. The `as`
        /// cast yields null if the DZ consumable's paper is not continuous.
        /// </summary>
        private ContinuousPaperInfo GetPaperInfo()
        {
            var labelInfo = _label.LabelInfo;
            if (labelInfo.IsCustomPaper)
                return labelInfo.CustomPaperInfo;
            var dzPrinter = Printer as DZPrinter;
            if (dzPrinter != null)
                return dzPrinter.DZConsumables[labelInfo.PaperName].InternalPaperInfo as ContinuousPaperInfo;
            return Printer.ContinuousPapers[labelInfo.PaperName];
        }

        /// <summary>
        /// The render parameters must be ContinuousLabel.RenderParams, as built by
        /// GetLabelRenderParams; any other type reaches the label as null.
        /// </summary>
        private double GetLabelLength(LabelRenderParams renderParams)
        {
            return _label.GetContinuousLabelLength(renderParams as ContinuousLabel.RenderParams);
        }

        protected override Vector GetPageVisualOffset(PrintQueue printQueue, PrintTicket printTicket, LabelRenderParams renderParams)
        {
            // The paper's offset, in 96-dpi pixels like the rest of the paper info, shifts the
            // whole visual on the page.
            var offset = GetPaperInfo().Offset;
            return new Vector(offset.X, offset.Y);
        }

        protected override Transform GetRightToLeftTransform(PrintQueue printQueue, PrintTicket printTicket, LabelRenderParams renderParams)
        {
            // The label is mirrored along its length, which runs along X in landscape.
            double length = _label.GetBaseContinuousLabelLength(renderParams as ContinuousLabel.RenderParams);
            // Children apply in order, so the scale flips the content to negative coordinates and
            // the translate brings it back into range. For a length of 300 in landscape, x = 50
            // becomes -50 and then 250.
            var transform = new TransformGroup();
            if (_label.PaperOrientation == PaperOrientation.Landscape)
            {
                transform.Children.Add(new ScaleTransform(-1, 1));
                transform.Children.Add(new TranslateTransform(length, 0));
            }
            else
            {
                transform.Children.Add(new ScaleTransform(1, -1));
                transform.Children.Add(new TranslateTransform(0, length));
            }
            return transform;
        }

        protected override LabelWriterPrintTicket CreateLabelWriterPrintTicket(PrintQueue printQueue, LabelPrintParams printParams,
                                                                               LabelRenderParams renderParams, bool isDocPrintTicket)
        {
            var printTicket = new LabelWriterPrintTicket(printQueue);
            // A document-level ticket carries only the queue; width, length and orientation go
            // only on page tickets.
            if (isDocPrintTicket)
                return printTicket;

            var lwPrintParams = printParams as LabelWriterPrintParams;
            // Print density is carried over from the queue's default ticket built above, while the
            // quality, roll and media settings come from the caller's parameters.
            return new LabelWriterPrintTicket(printQueue, GetPaperInfo().Width, GetLabelLength(renderParams), _label.PaperOrientation,
                                              printTicket.PrintDensity, lwPrintParams.PrintQuality, lwPrintParams.RollSelection,
                                              lwPrintParams.MediaType, true, _label.LabelInfo.PaperName);
        }

        protected override TapePrintTicket CreateTapePrintTicket(PrintQueue printQueue, LabelPrintParams printParams,
                                                                 LabelRenderParams renderParams, bool isDocPrintTicket)
        {
            // As for LabelWriter, the document ticket gets only the queue.
            if (isDocPrintTicket)
                return new TapePrintTicket(printQueue);

            var tapePrintParams = printParams as TapePrintParams;
            // Tape label ids name their width ("Tape12mm"); DZ papers below are named by width instead.
            return new TapePrintTicket(printQueue, TapeIDUtils.TapeIdToTapeWidth(_label.Info.Id).Value, GetLabelLength(renderParams),
                                       _label.PaperOrientation, tapePrintParams.TapeCutMode, tapePrintParams.TapeAlignment,
                                       tapePrintParams.TapeCasetteColor, true);
        }

        protected override DZPrintTicket CreateDZPrintTicket(PrintQueue printQueue, LabelPrintParams printParams,
                                                             LabelRenderParams renderParams, bool isDocPrintTicket)
        {
            if (isDocPrintTicket)
                return new DZPrintTicket(printQueue);

            var dzPrintParams = printParams as DZPrintParams;
            // The DZ ticket's width comes from the paper name, whereas the tape ticket's width
            // comes from the label id.
            return new DZPrintTicket(printQueue, TapeIDUtils.TapeNameToTapeWidth(_label.LabelInfo.PaperName).Value, GetLabelLength(renderParams),
                                     _label.PaperOrientation, dzPrintParams.TapeCutMode, dzPrintParams.TapeAlignment, true, false);
        }

        protected override LabelRenderParams GetLabelRenderParams(DrawingContext drawingContext, ITextRecord textRecord)
        {
            ContinuousLabel.ContinuousLabelMetrics metrics;
            var tapePrintParams = PrintParams as TapePrintParams;
            // Metrics depend on the printer family. DZ and tape printers use the paper name and
            // tape alignment. LabelWriter printers use the full label info.
            if (Printer is DZPrinter)
                metrics = new ContinuousLabel.ContinuousLabelMetrics((DZPrinter)Printer, _label.LabelInfo.PaperName, tapePrintParams.TapeAlignment);
            else if (Printer is TapePrinter)
                metrics = new ContinuousLabel.ContinuousLabelMetrics((TapePrinter)Printer, _label.LabelInfo.PaperName, tapePrintParams.TapeAlignment);
            else
                metrics = new ContinuousLabel.ContinuousLabelMetrics((LabelWriterPrinter)Printer, _label.LabelInfo);

            // In landscape the label runs along X, so the resolution axes are swapped.
            Resolution resolution = Printer.Resolutions.First();
            // For example, a 300x600 resolution becomes 600x300 in landscape.
            if (_label.PaperOrientation == PaperOrientation.Landscape)
                resolution = new Resolution(resolution.Y, resolution.X);

            // The minimum length is the larger of the printer's limit and the label's override:
            // with 100 and 150 it is 150. The maximum is always the printer's.
            return new ContinuousLabel.RenderParams(drawingContext, true, metrics, textRecord, resolution, PrintParams.FlowDirection,
                                                    System.Math.Max(Printer.MinContinuousLength, _label.MinLengthOverride),
                                                    Printer.MaxContinuousLength);
        }
    }
}
