/*
 * Tracks a LabelManager printer on macOS by polling the gateway for connection state and
 * plug-and-play status. UpdatePrinterStatus turns the status record into a CommandResultStatus.
 * From it, the code derives battery level, charging state and the current consumable, looking the
 * cartridge code up in CartridgeLabelNames and then in the model's label list. The stored Status
 * is handed to the base class, which computes errors from it. Connection changes are republished
 * as a PrinterConnectionChangedEvent through the event service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Resources;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Mac.Printers
{
    /// <summary>
    /// Manages communication with LabelManager printers on macOS.
    /// </summary>
    internal class LabelManagerLegacyPrinterCommunication : BaseLabelManagerLegacyPrinterCommunication, IMacPrinter, IMacSDKPrinterConnected
    {
        /// <summary>
        /// Holds the last parsed status, or null after a failed update; UpdatePrinterStatus passes
        /// it to the base error logic.
        /// </summary>
        protected CommandResultStatus Status { get; set; }

        #region Media Type Strings
        private const string MEDIA_TYPE_0 = "empty";
        private const string MEDIA_TYPE_1 = "24mm D1";
        private const string MEDIA_TYPE_2 = "19mm D1";
        private const string MEDIA_TYPE_3 = "12mm D1";
        private const string MEDIA_TYPE_4 = "6mm D1";
        private const string MEDIA_TYPE_5 = "9mm D1";
        private const string MEDIA_TYPE_6 = "24mm D1";
        private const string MEDIA_TYPE_7 = "19mm D1";
        private const string MEDIA_TYPE_8 = "12mm D1";
        private const string MEDIA_TYPE_9 = "6mm D1";
        private const string MEDIA_TYPE_10 = "9mm D1";
        private const string MEDIA_TYPE_11 = "24mm D1";
        private const string MEDIA_TYPE_12 = "19mm D1";
        private const string MEDIA_TYPE_13 = "12mm D1";
        private const string MEDIA_TYPE_14 = "6mm D1";
        private const string MEDIA_TYPE_15 = "9mm D1";

        /// <summary>
        /// Indexed by the cartridge code the printer reports as tapeWidth: code 0 means no
        /// cartridge, and codes 1 to 5, 6 to 10 and 11 to 15 repeat the same five names in order.
        /// </summary>
        protected static readonly System.Collections.ObjectModel.ReadOnlyCollection<string> CartridgeLabelNames
            = new System.Collections.ObjectModel.ReadOnlyCollection<string>(new string[]
            {
                MEDIA_TYPE_0, MEDIA_TYPE_1, MEDIA_TYPE_2, MEDIA_TYPE_3, MEDIA_TYPE_4, MEDIA_TYPE_5, MEDIA_TYPE_6, MEDIA_TYPE_7, MEDIA_TYPE_8, MEDIA_TYPE_9,
                MEDIA_TYPE_10, MEDIA_TYPE_11, MEDIA_TYPE_12, MEDIA_TYPE_13, MEDIA_TYPE_14, MEDIA_TYPE_15
            });
        #endregion

        /// <summary>
        /// Initializes a new instance of the LabelManagerLegacyPrinterCommunication class.
        /// This printer communication class handles the communication and status tracking with a
        /// LabelManager printer on macOS.
        /// </summary>
        /// <param name="printer">A MacPrinter representing the printer.</param>
        public LabelManagerLegacyPrinterCommunication(MacPrinter printer, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator)
            : base(printer.printerName, printerCommunicationDecorator, printDecorator)
        {
            // Printer must be set before any status or connection call, because each of them
            // passes it to the gateway.
            Printer = printer;

            // Subscribed once per instance, so every connection change raised by the base is
            // republished.
            ConnectionChanged += OnConnectionChanged;
        }

        protected override Task UpdateConnectionStatus()
        {
            this.IsConnected = PrintingSupportGateway.IsConnected(Printer);
            return Task.CompletedTask;
        }

        internal override Task UpdatePrinterStatus()
        {
            try
            {
                var printerStatus = PrintingSupportGateway.GetStatusPnP(Printer);

                var status = new CommandResultStatus();
                status.SetLabelManagerStatus(printerStatus.printStatus,
                    printerStatus.batteryStatus,
                    printerStatus.batteryChargedPercentage,
                    printerStatus.batteryChargeDetail,
                    printerStatus.batteryChargeError,
                    printerStatus.tapeWidth);

                // BatteryLevel and IsCharging are read from the new Status, so it has to be stored
                // first.
                Status = status;

                BatteryLevel = Status.BatteryLevel;
                IsCharging = Status.ChargingStatus == CommandResultStatus.EChargingStatus.Charging;
                CurrentConsumable = GetLabelInfo(printerStatus.tapeWidth);
            }
            catch (ArgumentException)
            {
                // A failed read resets the cached status and battery values instead of leaving the
                // previous ones in place.
                Status = null;
                BatteryLevel = 0;
                IsCharging = false;
                Errors = null;
            }
            catch (IndexOutOfRangeException)
            {
                Status = null;
                BatteryLevel = 0;
                IsCharging = false;
                Errors = null;
            }

            // Runs after both the success path and the failure path, so errors always follow the
            // latest Status, including null.
            base.UpdatePrinterErrors(Status);

            return Task.CompletedTask;
        }

        protected void OnConnectionChanged(object sender, bool e)
        {
            // The event service is looked up again on every change rather than cached.
            var engineeringModeService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
            engineeringModeService.GetEvent<PrinterConnectionChangedEvent>().Publish(this);
        }

        private ILabelInfo<IPaperInfo> GetLabelInfo(int indicatedCartridge)
        {
            try
            {
                // An index above 15 makes the ReadOnlyCollection throw
                // ArgumentOutOfRangeException. That exception derives from ArgumentException, so
                // it lands in the catch below, which logs it and returns null.
                var labelName = CartridgeLabelNames[indicatedCartridge];
                // Returns the first label info for the model whose paper name matches, or null if
                // none does; for example, tape code 3 gives "12mm D1" and the first label with
                // that name.
                return LabelInfoFactory.GetRegionableLabelInfosForPrinter(Printer.modelName)
                    .FirstOrDefault(a => a.PaperInfo.Name == labelName);
            }
            catch(ArgumentException e)
            {
                DYMOLog.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Get information to identify the current printer.
        /// </summary>
        public MacPrinter Printer { get; set; }

        public bool GetCurrentConnectionStatus()
        {
            // Queries the gateway directly and does not update IsConnected.
            return PrintingSupportGateway.IsConnected(Printer);
        }
    }
}
