using System;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Printers;

namespace DYMO.LabelAPI.Mac.Printers
{
    /// <summary>
    /// Manages communication with ML printers on macOS.
    /// </summary>
    internal class MLPrinterCommunication : BaseMLPrinterCommunication, IMacPrinter
    {
        /// <summary>
        /// Initializes a new instance of the MLPrinterCommunication class.
        /// This printer communication class handles the communication and status tracking with an
        /// ML printer on macOS.
        /// </summary>
        /// <param name="printer">A MacPrinter representing the printer.</param>
        public MLPrinterCommunication(MacPrinter printer, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator)
            : base(printer.printerName, printerCommunicationDecorator, printDecorator)
        {
            Printer = printer;
            ConnectionChanged += OnConnectionChanged;
        }

        protected override Task UpdateConnectionStatus()
        {
            this.IsConnected = PrintingSupportGateway.IsConnected(Printer);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Raw status bytes are taken straight from the gateway; the base class parses them.
        /// </summary>
        protected override byte[] GetStatusBytes()
        {
            return PrintingSupportGateway.GetStatus(Printer);
        }

        /// <summary>
        /// Reads control object 0x1007 and compares its first two bytes, taken as a 16-bit value,
        /// with 0xB4; fewer than two bytes makes BitConverter throw.
        /// </summary>
        public override bool IsCutterExposed()
        {
            var bytes = PrintingSupportGateway.GetControlObject(Printer, 0x1007);

            return BitConverter.ToInt16(bytes, 0) == 0xB4;
        }

        /// <summary>
        /// Cutter moves are written to the same control object 0x1007 that IsCutterExposed reads.
        /// </summary>
        protected override void SendMoveCutterTo(byte[] bytes)
        {
            PrintingSupportGateway.SetControlObject(Printer, 0x1007, bytes);
        }

        /// <summary>
        /// Bluetooth settings are read and written through control object 0x3004.
        /// </summary>
        protected override void SendDiscoverabilityToPrinter(MlsBluetoothConfig config)
        {
            PrintingSupportGateway.SetControlObject(Printer, 0x3004, config.ToArray());
        }

        protected override byte[] GetBluetoothConfigFromPrinter()
        {
            return PrintingSupportGateway.GetControlObject(Printer, 0x3004);
        }

        /// <summary>
        /// Get information to identify the current printer.
        /// </summary>
        public MacPrinter Printer { get; private set; }

        /// <summary>
        /// Any connection type other than USB counts as network.
        /// </summary>
        public bool IsNetworkPrinter => Printer.connectionType != MacConnectionType.Usb;

        private void OnConnectionChanged(object sender, bool connected)
        {
            var engineeringModeService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
            engineeringModeService.GetEvent<PrinterConnectionChangedEvent>().Publish(this);
        }
    }
}
