/*
 * Renders labels for LabelWriter-type printers and sends them through the macOS printing gateway.
 * Print follows the same render, durable-check, grouping and copies steps as the label-manager
 * path. Ungrouped jobs go to the printer exposed by the communication object, while grouped jobs
 * use the printer captured at construction. PrintWithBitmap skips rendering and sends a bitmap
 * supplied in the parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.LabelAPI.Enums;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Mac.Printers;
using DYMO.LabelAPI.Papers;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Printers.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using Resolution = DYMO.LabelAPI.Resolution;

namespace DYMO.LabelAPI.Mac
{
    // Decorator to communicate with Macos printers.
    class LabelWriterPrintDecorator : BaseLabelWriterPrintDecorator, IWebPrintDecorator
    {
        private MacPrinter _printer;

        /// <summary>
        /// The base class receives only the printer name; the full printer object is kept for
        /// gateway calls and paper-name checks.
        /// </summary>
        public LabelWriterPrintDecorator(MacPrinter printer) : base(printer.printerName)
        {
            _printer = printer;
        }

        public override DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom) =>
            new LabelOffsetsHelper().GetFlippedLabelOffsets(label, out custom);

        // Our MacOS driver does not support paper with different label orientation inside the same roll, we need to pass a trimmed version of bitmap.
        public override async Task<IDYMOBitmap> GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored)
        {
            // Die-cut labels on paper the driver does not list get a trimmed bitmap from the
            // service-located factory, and the offsets are not used.
            if (label.LabelInfo is IDieCutLabelInfo && !PrintingSupportGateway.IsDriverPaperName(_printer, label.PaperInfo.Name))
                return DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<IBitmapFactory>().CreateTrimmed(label, resolution, isMirrored);
            return await base.GetLabelBitmap(label, resolution, offsets, isMirrored);
        }

        public override Task Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution) {
            var bitmaps = new List<IDYMOBitmap>();
            foreach (var label in labels)
                bitmaps.Add(GetLabelBitmap(label, resolution, GetLabelOffsets(label, out _).ToPixelFromInches(resolution), printParam.Mirror).Result);
            // An empty batch returns before labels.First(), which would throw on an empty
            // sequence.
            if (bitmaps.Count == 0) return Task.CompletedTask;

            var firstLabel = labels.First();
            // Durable handling depends only on the first label and applies to every job: Tape
            // media type and text quality.
            if (!(communication is IRollStatus) && firstLabel.LabelInfo.Material == "Durable") {
                printParam.IsDurable = true;
                printParam.PrintQuality = EPrintQuality.pqText;
            }

            var macResolution = new Resolution(72);

            // When grouped, one job carries all bitmaps with parameters from the first label.
            // Uncollated copies are repeated in place, so [A, B] with 2 copies becomes [A, A, B,
            // B] with Copies set to 1.
            if (labels.CanGroup()) {
                if (!printParam.Collate && printParam.Copies > 1) {
                    bitmaps = bitmaps.ToList().SelectMany(x => Enumerable.Repeat(x, printParam.Copies)).ToList();
                    printParam.Copies = 1;
                }
                PrintingSupportGateway.Print(_printer, bitmaps, GetMacPrintParameters(firstLabel, macResolution, printParam));
            } else {
                // Per-label jobs target the printer from the communication cast to IMacPrinter,
                // not _printer. Collated runs repeat the label sequence copies times with Copies
                // forced to 1, so L1, L2 at 2 copies become L1, L2, L1, L2.
                if (printParam.Collate) {
                    int copies = printParam.Copies;
                    printParam.Copies = 1;
                    for (int i = 0; i < copies; i++) {
                        var bitmapCounter = 0;
                        foreach (var label in labels)
                            PrintingSupportGateway.Print((communication as IMacPrinter).Printer, new List<IDYMOBitmap>() { bitmaps.ElementAt(bitmapCounter++) }, GetMacPrintParameters(label, macResolution, printParam));
                    }
                } else {
                    var bitmapCounter = 0;
                    foreach (var label in labels)
                        PrintingSupportGateway.Print((communication as IMacPrinter).Printer, new List<IDYMOBitmap>() { bitmaps.ElementAt(bitmapCounter++) }, GetMacPrintParameters(label, macResolution, printParam));
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends printParam.DymoBitmap as the only bitmap, with no rendering. The label only
        /// supplies paper name, custom size, offsets and orientation, converted at 72 units.
        /// </summary>
        public Task PrintWithBitmap(BaseLegacyPrinterCommunication communication, ILabel<ILayoutManager> label, PrintParameters printParam)
        {
            var bitmaps = new List<IDYMOBitmap>() { printParam.DymoBitmap };
            PrintingSupportGateway.Print((communication as IMacPrinter).Printer, bitmaps, GetMacPrintParameters(label, new Resolution(72), printParam));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Unlike the label-manager decorator, this sets no chunk size and no tape cut mode. Sizes
        /// are not floored.
        /// </summary>
        private MacPrintParameters GetMacPrintParameters(ILabel<ILayoutManager> label, Resolution macResolution, PrintParameters printParam)
        {
            var customLabelParam = label.GetCustomPaperSize().ToPixelFromInches(macResolution);
            var offset = label.GetCustomOffsets().ToPixelFromInches(macResolution);

            return new MacPrintParameters()
            {
                copies = printParam.Copies,
                paperName = label.PaperInfo.Name,
                customPaperWidth = customLabelParam.Width,
                customPaperHeight = customLabelParam.Height,
                customOffsetX = offset.X,
                customOffsetY = offset.Y,
                paperOrientation = label.Orientation,
                mediaType = printParam.IsDurable ? EMediaType.Tape : EMediaType.Labels,
                rollSelection = printParam.RollSelection,
                printDensity = printParam.PrintDensity,
                printQuality = printParam.PrintQuality,
                printSpeed = printParam.EnableHighSpeedMode ? EPrintSpeed.High : EPrintSpeed.Normal
            };
        }
    }
}
