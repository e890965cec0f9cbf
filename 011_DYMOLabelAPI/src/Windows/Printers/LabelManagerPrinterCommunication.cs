/*
 * Windows printer communication for a printer name: the base class gets the name plus a
 * communication decorator and a print decorator, the driver name is recorded, and connection state
 * is refreshed synchronously.
 */
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Helpers;

namespace DYMO.LabelAPI.Windows.Printers
{
    internal class LabelManagerPrinterCommunication : BaseLabelManagerPrinterCommunication, IWindowsDeviceInfo
    {
        public LabelManagerPrinterCommunication(string printerName, string driverName) :
            base(printerName, new PrinterCommunicationDecorator(), new LabelManagerPrintDecorator())
        {
            DriverName = driverName;
        }

        protected override Task UpdateConnectionStatus()
        {
            // Shared printers are skipped here, so their IsConnected keeps whatever value it
            // already had.
            if (!PrinterCommunicationDecorator.IsSharedPrinter(this))
            {
                IsConnected = PrinterCommunicationDecorator.IsConnected(this);
            }

            return Task.CompletedTask;
        }
        public bool IsSharedPrinter => DYMO.LabelAPI.Windows.Helpers.PrinterHelpers.IsSharedPrinter(this);

    }
}
