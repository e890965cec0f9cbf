/*
 * Turns each label into a bitmap at the printer's resolution and sends the bitmaps to the Mac
 * printing gateway. When PrintHelper.CanGroup allows it, all bitmaps go out as one job. Otherwise
 * each label is sent as its own job, repeated once per copy when collating. Paper size and offsets
 * in the job settings are converted at 72 per inch, separately from the bitmap resolution. Before
 * printing, Print can change printParam's Copies, IsDurable and PrintQuality, and
 * GetMacPrintParameters then reads those changed values.
 */
using System.Collections.Generic;
using System.Linq;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Helpers;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Mac.Printers;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Mac
{
    internal abstract class BasePrintDecorator : IPrintDecorator
    {
        public virtual void Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            var bitmaps = new List<DYMOBitmap>();
            foreach (var label in labels)
            {
                bool ignored;
                // The offsets come back in inches and are converted to pixels at the target
                // resolution. The boolean from GetLabelOffsets is not used.
                bitmaps.Add(communication.GetLabelBitmap(label, resolution, ResolutionHelper.ToPixelFromInches(communication.GetLabelOffsets(label, out ignored), resolution), printParam.Mirror));
            }
            // With no labels nothing is printed. This check also keeps labels.First() below from
            // failing on an empty sequence.
            if (bitmaps.Count == 0)
            {
                return;
            }
            var lbl = labels.First();

			// Printers that implement IRollStatus, such as the roll-detection LabelWriter
			// communication, skip this. For other printers, the first label's "Durable" material
			// switches the whole job to durable media and graphics quality.
			if (!(communication is IRollStatus))
			{
				if(lbl.LabelInfo.Material == "Durable")
				{
					printParam.IsDurable = true;
					printParam.PrintQuality = EPrintQuality.Graphics;
				}
            }
            var macResolution = new Resolution(72);
			if (PrintHelper.CanGroup(labels))
			{
				if (!printParam.Collate && printParam.Copies > 1)
				{
					// Uncollated copies are expanded in place: bitmaps A,B with Copies 3 become
					// A,A,A,B,B,B. Copies is then reset to 1 so the gateway does not multiply them
					// again.
					bitmaps =
						bitmaps.ToList().SelectMany(x => Enumerable.Repeat(x, printParam.Copies))
							.ToList();

					printParam.Copies = 1;
				}

                PrintingSupportGateway.Print(((IMacPrinter)communication).Printer, bitmaps, GetMacPrintParameters(lbl, macResolution, printParam));
			}
			else
			{
				if (printParam.Collate)
				{
					// Collated output repeats the whole set with one job per label: A,B with 2
					// copies print as A,B,A,B. Each job carries Copies 1.
					var copies = printParam.Copies;
					printParam.Copies = 1;
					for (int i = 0; i < copies; i++)
					{
                    // j walks bitmaps in step with labels, which works because bitmaps was filled
                    // in the same order.
                    var j = 0;
						foreach(var lbel in labels)
						{
							PrintingSupportGateway.Print(((IMacPrinter)communication).Printer, new List<DYMOBitmap>() { bitmaps.ElementAt(j++) }, GetMacPrintParameters(lbel, macResolution, printParam));
						}
					}
				}
				else
				{
                     // Without collation, each label's job keeps the original Copies count, so the
                     // gateway repeats that label itself.
                     var j = 0;
					foreach(var lbel in labels)
					{
						PrintingSupportGateway.Print(((IMacPrinter)communication).Printer, new List<DYMOBitmap>() { bitmaps.ElementAt(j++) }, GetMacPrintParameters(lbel, macResolution, printParam));
					}
				}
			}
        }

        /// <summary>
        /// Builds the gateway settings for one label. Its custom paper size and offsets go from
        /// inches to pixels at macResolution, and the boolean options map to media type and print
        /// speed enums.
        /// </summary>
        private static MacPrintParameters GetMacPrintParameters(ILabel<ILayoutManager> label, Resolution macResolution, PrintParameters printParam)
        {
            var customSize = ResolutionHelper.ToPixelFromInches(PrintHelper.GetCustomPaperSize(label), macResolution);
            var customOffsets = ResolutionHelper.ToPixelFromInches(PrintHelper.GetCustomOffsets(label), macResolution);

            return new MacPrintParameters
            {
                    copies = printParam.Copies,
                    paperName = label.PaperInfo.Name,
                    customPaperWidth = customSize.Width,
                    customPaperHeight = customSize.Height,
                    customOffsetX = customOffsets.X,
                    customOffsetY = customOffsets.Y,
                    paperOrientation = label.Orientation,
                    mediaType = printParam.IsDurable ? EMediaType.Durable : EMediaType.Permanent,
                    rollSelection = printParam.RollSelection,
                    printDensity = printParam.PrintDensity,
                    printQuality = printParam.PrintQuality,
                    printSpeed = printParam.EnableHighSpeedMode ? EPrintSpeed.High : EPrintSpeed.Standard
            };
        }
    }
}
