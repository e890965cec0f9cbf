/*
 * Extends the roll-detecting print decorator so that each print ticket also carries the roll
 * selection taken from the print parameters. All other ticket settings come from the base class.
 */
using DYMO.LabelAPI.Interfaces;
using System.Printing;
using DYMO.LabelAPI.Public;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Windows.Printers;
using DYMO.LabelAPI.Windows.Printers.Decorators;

namespace DYMO.LabelAPI.Windows
{
    internal class LabelWriter550TwinTurboPrintDecorator : RollDetectionPrintDecorator
    {

		internal IRollSelection RollSelection { get; set; }

		public LabelWriter550TwinTurboPrintDecorator(string printerName) :
			base(printerName)
        {
        }

		protected override BasePrintTicket GetPrintTicket(PrintQueue printQueue, ILabel<ILayoutManager> label, PrintParameters prms)
		{
			// The cast relies on the base class returning a LabelWriterPrintTicket for this
			// printer.
			LabelWriterPrintTicket ticket = base.GetPrintTicket(printQueue, label, prms) as LabelWriterPrintTicket;
			ticket.RollSelection = prms.RollSelection;

			return ticket;
		}
	}
}
