using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Mac.Printers
{
    /// <summary>
    /// Manages communication with LabelManager printers on macOS.
    /// </summary>
    internal class LabelManagerPrinterCommunication : BaseLabelManagerPrinterCommunication, IMacPrinter, IMacSDKPrinterConnected
    {
        /// <summary>
        /// Initializes a new instance of the LabelManagerPrinterCommunication class.
        /// This printer communication class handles the communication and status tracking with a
        /// LabelManager printer on macOS.
        /// </summary>
        /// <param name="printer">A MacPrinter representing the printer.</param>
        public LabelManagerPrinterCommunication(MacPrinter printer, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator)
            : base(printer.printerName, printerCommunicationDecorator, printDecorator)
        {
            Printer = printer;
            this.ConnectionChanged += OnConnectionChanged;
        }

        /// <summary>
        /// Driver name is the Mac model name.
        /// </summary>
        protected override string DriverName => Printer.modelName;

        /// <summary>
        /// Connection state is read from the gateway on each status update.
        /// </summary>
        protected override Task UpdateConnectionStatus()
        {
            this.IsConnected = PrintingSupportGateway.IsConnected(Printer);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Publishes this communication object whenever the base raises ConnectionChanged.
        /// </summary>
        protected void OnConnectionChanged(object sender, bool e)
        {
            var engineeringModeService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
            engineeringModeService.GetEvent<PrinterConnectionChangedEvent>().Publish(this);
        }

        /// <summary>
        /// Get information to identify the current printer.
        /// </summary>
        public MacPrinter Printer { get; set; }

        public bool GetCurrentConnectionStatus()
        {
            return PrintingSupportGateway.IsConnected(Printer);
        }
    }
}
