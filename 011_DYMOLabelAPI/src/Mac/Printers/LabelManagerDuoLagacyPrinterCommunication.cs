/*
 * Handles a Mac LabelManager Duo printer through the printing gateway. It reads connection state
 * and a status code, turning one known code into a missing-cassette error. Whenever the base class
 * raises ConnectionChanged, it publishes a PrinterConnectionChangedEvent through the service
 * locator's event service.
 */
using System.Threading.Tasks;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Resources.Localization;

namespace DYMO.LabelAPI.Mac.Printers
{
    internal class LabelManagerDuoLagacyPrinterCommunication : BaseLabelManagerLegacyPrinterCommunication, IMacPrinter, IMacSDKPrinterConnected
    {
        internal LabelManagerDuoLagacyPrinterCommunication(MacPrinter printer)
                : base(printer.printerName, new PrinterCommunicationDecorator(), new LabelManagerPrintDecorator())
        {
            Printer = printer;
            ConnectionChanged += OnConnectionChanged;
        }

        public MacPrinter Printer { get; private set; }

        protected CommandResultStatus Status { get; set; }

        internal override Task UpdatePrinterStatus()
        {
            var result = PrintingSupportGateway.GetStatus(Printer);
            // Only a one-element status result is interpreted. A null, empty or longer result
            // clears Error.
            if (result != null && result.Length == 1)
            {
                UpdatePrinterError(result[0]);
            }
            else
            {
                Error = null;
            }
            return Task.CompletedTask;
        }

        protected override Task UpdateConnectionStatus()
        {
            Connected = PrintingSupportGateway.IsConnected(Printer);
            return Task.CompletedTask;
        }

        private void UpdatePrinterError(int val)
        {
            Error = null;
            // Any value other than 8364 leaves Error cleared, so at most this one error is ever
            // reported.
            if (val == 8364)
            {
                Error = PrinterStatusLoc.NoCassetteInstalled;
            }

        }

        protected void OnConnectionChanged(object sender, bool connected)
        {
            // The event is published with this instance as sender and null arguments. The
            // connected flag passed to the handler is not forwarded.
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value.GetEvent<PrinterConnectionChangedEvent>()
               .Publish(this, null, null);
        }

        /// <summary>
        /// Asks the gateway directly and does not update the Connected property.
        /// </summary>
        public bool GetCurrentConnectionStatus()
        {
            return PrintingSupportGateway.IsConnected(Printer);
        }
    }
}
