/*
 * Adapts the roll-detection LabelWriter communication base to a macOS LabelWriter 550. It keeps
 * the MacPrinter for printing-gateway connection queries and mirrors the result into both
 * Connected and IsConnected. Each connection change stores the new value in IsConnected first and
 * then publishes a PrinterConnectionChangedEvent carrying this instance.
 */
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Mac.Printers
{
    internal class LabelWriter550RollDetectionPrinterCommunication : LabelWriterRollDetectionPrinterCommunication, IMacPrinter, IMacSDKPrinterConnected
    {
        /// <summary>
        /// Get information to identify the current printer.
        /// </summary>
        public MacPrinter Printer { get; private set; }

        /// <summary>
        /// The base constructor receives the printer's name and model, and the MacPrinter itself is
        /// kept for gateway calls.
        /// </summary>
        internal LabelWriter550RollDetectionPrinterCommunication(MacPrinter printer, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator)
            : base(printer.printerName, printer.modelName, printerCommunicationDecorator, printDecorator)
        {
            Printer = printer;
            ConnectionChanged += OnConnectionChanged;
        }

        protected override Task UpdateConnectionStatus()
        {
            // Both connection flags come from one gateway query, so they hold the same value
            // afterwards.
            Connected = PrintingSupportGateway.IsConnected(Printer);
            IsConnected = Connected;
            return Task.CompletedTask;
        }

        private void OnConnectionChanged(object sender, bool connected)
        {
            var engineeringModeService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
            // IsConnected is assigned before publishing so that event handlers see the changed
            // state.
            IsConnected = connected;
            engineeringModeService.GetEvent<PrinterConnectionChangedEvent>().Publish(this);
        }

        public bool GetCurrentConnectionStatus()
        {
            // Performs a fresh gateway query without updating Connected or IsConnected.
            return PrintingSupportGateway.IsConnected(Printer);
        }
    }
}
