/*
 * Gives LabelManager 500TS printers on macOS a status update that queries nothing and only clears
 * Errors, so this update never reports a printer error.
 */
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Mac.Printers
{
    /// <summary>
    /// Manages communication with LabelManager 500TS printers on macOS.
    /// </summary>
    internal class LM500TSPrinterCommunication : LabelManagerLegacyPrinterCommunication
    {
        public LM500TSPrinterCommunication(MacPrinter printer, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator)
            : base(printer, printerCommunicationDecorator, printDecorator)
        {
        }

        internal override Task UpdatePrinterStatus()
        {
            Errors = null;
            return Task.CompletedTask;
        }
    }
}
