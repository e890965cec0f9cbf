/*
 * Polls a LabelManager Duo on macOS for a one-byte status and maps it to the Errors list.
 */
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Mac.Printers
{
    internal class LabelManagerDuoPrinterCommunication : LabelManagerLegacyPrinterCommunication
    {
        internal LabelManagerDuoPrinterCommunication(MacPrinter printer, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator)
                : base(printer, printerCommunicationDecorator, printDecorator)
        {

        }

        internal override Task UpdatePrinterStatus()
        {
            // A reply is interpreted only when it is exactly one byte; a null, empty or longer
            // reply clears Errors instead.
            var status = PrintingSupportGateway.GetStatus(Printer);

            // one byte status message
            if (status != null && status.Length == 1)
            {
                UpdatePrinterError(status[0]);
            }
            else
            {
                Errors = null;
            }

            return Task.CompletedTask;
        }

        private void UpdatePrinterError(int val)
        {
            // Errors is reset first so an earlier error does not linger, and only the single value
            // compared below produces the no-cassette error.
            Errors = null;

            if (val == 0x20AC)
            {
                Errors = new string[] { Resources.Localization.PrinterStatusLoc.NoCassetteInstalled };
            }
        }
    }
}
