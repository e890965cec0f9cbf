/*
 * Adapts the LabelWriter 550 Twin Turbo communication to macOS, keeping the MacPrinter for
 * printing-gateway connection queries. The roll selection given at construction is passed on to
 * the base class. Connection state goes into both Connected and IsConnected. Each change is
 * published as a PrinterConnectionChangedEvent through an event service that is resolved once and
 * then cached.
 */
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Printers;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.LabelAPI.Mac.Printers
{
    internal sealed class LabelWriter550TwinTurboMacPrinterCommunication : LabelWriter550TwinTurboPrinterCommunication, IMacPrinter, IMacSDKPrinterConnected
    {
        MacPrinter _printer;

        /// <summary>
        /// Get information to identify the current printer.
        /// </summary>
        public MacPrinter Printer { get { return _printer; } private set { _printer = value; } }

        IDYMOEventService _eventService;
        /// <summary>
        /// Resolved from the service locator on first access and reused for every later event.
        /// </summary>
        private IDYMOEventService EventService
        {
            get
            {
                if (_eventService == null)
                {
                    _eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
                }

                return _eventService;
            }
        }

        /// <summary>
        /// The roll selection is passed straight to the base constructor together with the
        /// printer's name and model.
        /// </summary>
        internal LabelWriter550TwinTurboMacPrinterCommunication(MacPrinter printer, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator, ERollSelection rollSelection)
            : base(printer.printerName, printer.modelName, printerCommunicationDecorator, printDecorator, rollSelection)
        {
            Printer = printer;
            ConnectionChanged += OnConnectionChanged;
        }

        protected override Task UpdateConnectionStatus()
        {
            // One gateway query sets both flags, so they match after this call.
            Connected = PrintingSupportGateway.IsConnected(Printer);
            IsConnected = Connected;
            return Task.CompletedTask;
        }

        private void OnConnectionChanged(object sender, bool connected)
        {
            // IsConnected takes the event's value before the event is published.
            IsConnected = connected;
            EventService.GetEvent<PrinterConnectionChangedEvent>().Publish(this);
        }

        public bool GetCurrentConnectionStatus()
        {
            // Reads the gateway directly without touching the stored connection flags.
            return PrintingSupportGateway.IsConnected(Printer);
        }
    }
}
