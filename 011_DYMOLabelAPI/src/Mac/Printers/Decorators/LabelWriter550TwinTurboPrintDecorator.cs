/*
 * Adds roll choice to LabelWriter printing by copying the current roll selection into the print
 * parameters before the base print runs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Mac.Printers.Decorators
{
    internal class LabelWriter550TwinTurboPrintDecorator : LabelWriterPrintDecorator
    {
        /// <summary>
        /// the printer communication to be used
        /// </summary>
        internal IRollSelection PrinterCommunication { get; set; }

        internal LabelWriter550TwinTurboPrintDecorator(MacPrinter printer)
            : base(printer)
        {
						
        }
		
        public override Task Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            // PrinterCommunication must be assigned before Print, or this line throws
            // NullReferenceException. It overwrites RollSelection on the caller's own
            // PrintParameters object.
            printParam.RollSelection = PrinterCommunication.RollSelection;
            return base.Print(communication, labels, printParam, resolution);
        }
    }
}
