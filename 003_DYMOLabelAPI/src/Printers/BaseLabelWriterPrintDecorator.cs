/*
 * Supplies LabelWriter printing with label offsets and label bitmaps. Offsets and the per-printer
 * offset fix come from a new LabelOffsetsHelper on each call, the fix keyed by the printer name
 * given at construction. Die-cut labels are drawn at the passed pixel offsets, while all other
 * labels are trimmed to content with no height override.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Papers;
using System;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Printers
{
    /// <summary>
    /// Base class for label writer printing
    /// </summary>
    internal abstract class BaseLabelWriterPrintDecorator : BasePrintDecorator
    {
        public string PrinterName { get; private set; }

        public BaseLabelWriterPrintDecorator(string printerName)
        {
            PrinterName = printerName;
        }

        public override DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom)
        {
            return new LabelOffsetsHelper().GetLabelOffsets(label, out custom);
        }

        public override DYMOPoint GetOffsetFix(ILabel<ILayoutManager> label)
        {
            return new LabelOffsetsHelper().GetOffsetFix(label, PrinterName);
        }

        public async override Task<IDYMOBitmap> GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored)
        {
            IBitmapFactory bitmapFactory = ServiceLocator.Instance.CreateTypeFromInterface<IBitmapFactory>();
            // Only die-cut labels make use of the offsets argument.
            if (label.LabelInfo is IDieCutLabelInfo)
            {
                return bitmapFactory.CreateWithOffsets(label, resolution, offsets, isMirrored, false);
            }

            return bitmapFactory.CreateTrimmed(label, resolution, isMirrored, false, null);
        }
    }
}
