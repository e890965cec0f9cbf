using System.Collections.Generic;
using System.Threading.Tasks;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Printers;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Mac
{
    /// <summary>
    /// Print decorator for TwinTurbo printers
    /// </summary>
    internal class TwinTurboPrintDecorator : LabelWriterPrintDecorator
    {
        /// <summary>
        /// Must be set before Print is called with a roll other than Auto, because Print reads
        /// RollSelection from it.
        /// </summary>
        internal IRollSelection PrinterCommunication { get; set; }

        public TwinTurboPrintDecorator(MacPrinter printer) : base(printer)
        {

        }

        /// <summary>
        /// A request for Auto stays Auto; any other request is replaced by the roll held by the
        /// printer communication.
        /// </summary>
        public override Task Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            printParam.RollSelection = printParam.RollSelection == ERollSelection.Auto ? ERollSelection.Auto : PrinterCommunication.RollSelection;

            return base.Print(communication, labels, printParam, resolution);
        }
    }
}
