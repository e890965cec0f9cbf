using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Mac.Printers
{
    /// <summary>
    /// Proxy for a Wireless LabelWriter printer
    /// </summary>
    internal class LabelWriterWirelessPrinterCommunication : LabelWriterLegacyPrinterCommunication, IAPMode
    {
        /// <summary>
        /// Initializes a new instance of the LabelWriterWirelessPrinterCommunication class.
        /// This printer communication class handles the communication and status tracking with a
        /// Wireless LabelWriter printer.
        /// </summary>
        /// <param name="printer">A MacPrinter representing the printer.</param>
        public LabelWriterWirelessPrinterCommunication(MacPrinter printer, IPrinterCommunicationDecorator printCommDecorator, IPrintDecorator printDecorator)
            : base(printer.printerName, printCommDecorator, printDecorator)
        {
            
        }

        /// <summary>
        /// Always null: getting the access point mode is not available here.
        /// </summary>
        public EAPMode? GetAPMode()
        {
            return null;
        }

        /// <summary>
        /// Always null and nothing is sent to the printer.
        /// </summary>
        public EAPMode? SetAPMode(EAPMode mode)
        {
            return null;
        }
    }
}
