/*
 * Prints like LabelWriterPrintDecorator but supplies a RollDetectionPrintTicket, which carries the
 * same settings plus the high-speed mode flag. Because PrintAsOneJob calls the virtual
 * GetPrintTicket, labels printed through this class use that ticket.
 */
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.NativeLibraries.Common;
using DYMO.LabelAPI.Windows.Printers;
using System.Printing;

namespace DYMO.LabelAPI.Windows
{
    internal class RollDetectionPrintDecorator : LabelWriterPrintDecorator
    {
        public RollDetectionPrintDecorator(string printerName)
            : base(printerName)
        {
        }

        protected override BasePrintTicket GetPrintTicket(PrintQueue printQueue, ILabel<ILayoutManager> label, PrintParameters prms)
        {
            return new RollDetectionPrintTicket(printQueue, label)
            {
                MediaType = prms.IsDurable ? EMediaType.DURABLE : EMediaType.LABEL,
                PrintQuality = prms.PrintQuality,
                Copies = prms.Copies,
                PrintDensity = prms.PrintDensity,
                Orientation = label.Orientation,
                Collate = prms.Collate,
                EnableHighSpeedMode = prms.EnableHighSpeedMode,
            };
        }
    }
}
