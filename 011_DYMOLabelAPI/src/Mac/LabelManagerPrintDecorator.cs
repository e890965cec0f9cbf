/*
 * Turns labels into bitmaps and sends them to the macOS printing gateway for the printer captured
 * at construction. Print renders every label through GetLabelOffsets and GetLabelBitmap, decides
 * durable media from the first label, and then sends either one grouped job or one job per label.
 * GetMacPrintParameters builds each job's gateway parameters from a label and the shared print
 * parameters, which Print has already adjusted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.LabelAPI.Enums;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Printers;
using DYMO.LabelAPI.Mac.Printers.Decorators;
using DYMO.LabelAPI.Papers;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Public.Interfaces;
using Resolution = DYMO.LabelAPI.Resolution;

namespace DYMO.LabelAPI.Mac
{
    // Decorator to communicate with Macos printers.
    class LabelManagerPrintDecorator : BasePrintDecorator
    {
        private MacPrinter _printer;

        public LabelManagerPrintDecorator(MacPrinter printer)
        {
            _printer = printer;
        }

        public override DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom) =>
            new LabelOffsetsHelper().GetFlippedLabelOffsets(label, out custom);

        // Our MacOS driver does not support paper with different label orientation inside the same roll, we need to pass a trimmed version of bitmap.
        public override async Task<IDYMOBitmap> GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored)
        {
            // The trimmed path applies only to die-cut labels whose paper name the driver does not
            // list. It ignores the offsets argument and builds the bitmap with an IBitmapFactory
            // taken from the service locator.
            if (label.LabelInfo is IDieCutLabelInfo && !PrintingSupportGateway.IsDriverPaperName(_printer, label.PaperInfo.Name))
                return DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<IBitmapFactory>().CreateTrimmed(label, resolution, isMirrored);
            return await base.GetLabelBitmap(label, resolution, offsets, isMirrored);
        }

        public override Task Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution) {
            // Bitmaps are built in label order, so index i matches the i-th label in the per-label
            // loops below. Each async render is waited on synchronously.
            var bitmaps = new List<IDYMOBitmap>();
            foreach (var label in labels)
                bitmaps.Add(GetLabelBitmap(label, resolution, GetLabelOffsets(label, out _).ToPixelFromInches(resolution), printParam.Mirror).Result);
            // Returning on an empty batch also keeps labels.First() below from running on an empty
            // sequence, where it would throw.
            if (bitmaps.Count == 0) return Task.CompletedTask;

            var firstLabel = labels.First();
            // Only the first label's material is checked, and only when the communication does not
            // implement IRollStatus. The result applies to the whole batch, giving every job Tape
            // media and text quality.
            if (!(communication is IRollStatus) && firstLabel.LabelInfo.Material == "Durable") {
                printParam.IsDurable = true;
                printParam.PrintQuality = EPrintQuality.pqText;
            }

            // Sizes and offsets sent to the gateway are converted at this 72-unit resolution,
            // whatever resolution the bitmaps were rendered at.
            var macResolution = new Resolution(72);

            // A grouped batch goes out as one job whose paper, size, offsets and orientation come
            // from the first label only.
            if (labels.CanGroup()) {
                if (!printParam.Collate && printParam.Copies > 1) {
                    // Uncollated copies are expanded into repeated bitmaps: [A, B] with 3 copies
                    // becomes [A, A, A, B, B, B]. Copies then drops to 1 so the job does not ask
                    // for them again.
                    bitmaps = bitmaps.ToList().SelectMany(x => Enumerable.Repeat(x, printParam.Copies)).ToList();
                    printParam.Copies = 1;
                }
                PrintingSupportGateway.Print(_printer, bitmaps, GetMacPrintParameters(firstLabel, macResolution, printParam));
            } else {
                // Collated: the whole label sequence is sent copies times, one single-bitmap job
                // per label with Copies forced to 1. With labels L1, L2 and 2 copies, the jobs go
                // L1, L2, L1, L2.
                if (printParam.Collate) {
                    int copies = printParam.Copies;
                    printParam.Copies = 1;
                    for (int i = 0; i < copies; i++) {
                        var bitmapCounter = 0;
                        foreach (var label in labels)
                            PrintingSupportGateway.Print(_printer, new List<IDYMOBitmap>() { bitmaps.ElementAt(bitmapCounter++) }, GetMacPrintParameters(label, macResolution, printParam));
                    }
                } else {
                    // Uncollated and ungrouped: one job per label, each asking for the full Copies
                    // count.
                    var bitmapCounter = 0;
                    foreach (var label in labels)
                        PrintingSupportGateway.Print(_printer, new List<IDYMOBitmap>() { bitmaps.ElementAt(bitmapCounter++) }, GetMacPrintParameters(label, macResolution, printParam));
                }
            }
            return Task.CompletedTask;
        }

        // MLVE660 Requires a slightly different picture to be passed independent of the printed label size.
        // Currently its the only printer requiring this correction, which is why its included directly here.
        private bool SupportsChunkedMode()
            => _printer.modelName == "DYMO LabelManager Executive 640" || _printer.modelName == "DYMO LabelManager Executive 660";

        /// <summary>
        /// Paper size and offsets come from the label's custom values converted at macResolution.
        /// Everything else is copied from printParam, so changes Print made to Copies, IsDurable
        /// and PrintQuality carry into the job.
        /// </summary>
        private MacPrintParameters GetMacPrintParameters(ILabel<ILayoutManager> label, Resolution macResolution, PrintParameters printParam)
        {
            var customLabelParam = label.GetCustomPaperSize().ToPixelFromInches(macResolution);
            var offset = label.GetCustomOffsets().ToPixelFromInches(macResolution);

            int chunkSize = 0;
            if (SupportsChunkedMode())
            {
                // Only the two Executive models get a nonzero chunk size and floored dimensions,
                // so 143.7 x 56.2 becomes 143 x 56. Other models send chunk size 0 and unrounded
                // sizes.
                chunkSize = 200;
                // MLVE660 requires it to be floored, otherwise corresponding printer paper does not support custom sizes. 
                customLabelParam = new DYMOSize((float)System.Math.Floor((double)customLabelParam.Width), (float)System.Math.Floor((double)customLabelParam.Height));
            }

            // UseChainMarks sends tapeCutMode 0, otherwise 1. IsDurable selects Tape over Labels.
            return new MacPrintParameters()
            {
                copies = printParam.Copies,
                chunkSize = chunkSize,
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
                printSpeed = printParam.EnableHighSpeedMode ? EPrintSpeed.High : EPrintSpeed.Normal,
                tapeCutMode = printParam.UseChainMarks ? 0 : 1
            };
        }
    }
}
