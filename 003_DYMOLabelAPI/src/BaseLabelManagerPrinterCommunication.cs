/*
 * Turns LM640-style printer status into observable properties: battery level, charging state,
 * inserted tape consumable and a list of error display names. The constructor builds a firmware
 * manager around the decorator's command processor, which is left null if the decorator throws
 * NotImplementedException, and around a suspender bound to this object. UpdatePrinterStatus sends
 * a status read command, copies the reply into Status and the derived properties, and then
 * refreshes firmware info. Its finally block always rebuilds Errors from the last Status held. An
 * empty reply resets battery and charging and clears Errors, but a Status kept from an earlier
 * poll then refills Errors in the finally.
 */
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.PrinterCommands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.LabelAPI.Printers.Firmware.Lm640;

namespace DYMO.LabelAPI
{
    internal abstract class BaseLabelManagerPrinterCommunication : BaseLabelManagerLegacyPrinterCommunication, ISupportFirmwareManagement
    {
        private readonly IFirmwarePrinterManager _firmwarePrinterManager;
        /// <summary>
        /// Stops a second poll from starting while one is still awaiting its reply.
        /// </summary>
        protected bool _statusRequestPending = false;
        private Int32 _labelsRemaining;

        public Int32 LabelsRemaining
        {
            get { return _labelsRemaining; }
            protected set { SetField(ref _labelsRemaining, value, "LabelsRemaining"); }
        }


        protected virtual string DriverName
        {
            get;
            set;
        }

        protected PrinterStatus Status { get; set; }

        public BaseLabelManagerPrinterCommunication(string printerName,
            IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator)
            : base(printerName, printerCommunicationDecorator, printDecorator)
        {
            // ReSharper disable once VirtualMemberCallInConstructor
            CommandProcessor commandProcessor;
            try
            {
                // A decorator that cannot supply a processor throws NotImplementedException; the
                // firmware manager is then built with a null processor instead of failing
                // construction.
                commandProcessor = printerCommunicationDecorator.GetCommandProcessor(this);
            }
            catch (NotImplementedException)
            {
                commandProcessor = null;
            }

            _firmwarePrinterManager = new Lm640FirmwarePrinterManager(commandProcessor, new Printers.Firmware.CommunicationSuspender(this));
        }

        internal override async Task UpdatePrinterStatus()
        {
            // A call made while disconnected or during a pending request returns at once, without
            // touching any property.
            if (!IsConnected || _statusRequestPending)
            {
                return;
            }

            try
            {
                _statusRequestPending = true;

                var statusCommand = PrinterStatusCommand<Lm640PrinterStatus>.GetReadCommand();
                var status = await PrinterCommunicationDecorator.GetCommandProcessor(this)
                    .ProcessCommand(statusCommand);

                // An empty result is turned into a cancellation so that it shares the reset path
                // below.
                if (status is EmptyCommandResult<Lm640PrinterStatus>)
                {
                    throw new OperationCanceledException();
                }

                Status = status.Result;

                // Battery Status / Charging
                BatteryLevel = Status.BatteryLevel;
                IsCharging = Status.ChargingStatus == EChargingStatus.Charging;

                // Tape counts as loaded unless the bay reports no media or counterfeit media, and
                // only then is the consumable updated from the SKU.
                var isDoorCloses = Status.MainBayStatus != EBayStatus.MediaPresentCounterfeit && Status.MainBayStatus != EBayStatus.NoMedia;

                if (!string.IsNullOrEmpty(Status.InsertedSKU) && isDoorCloses)
                {
                    var tapeWidth = GetParsedTapeWidth(Status.InsertedSKU);
                    UpdateConsumableFromInsertedTapeWidth(DriverName, tapeWidth);
                }

                if (_firmwarePrinterManager != null)
                {
                    await _firmwarePrinterManager.UpdateFirmwareCurrentInfo();
                }
            }
            catch (OperationCanceledException)
            {
                // Battery and charging are zeroed on cancellation; Errors is cleared here, but the
                // finally block refills it from any earlier Status.
                BatteryLevel = 0;
                IsCharging = false;

                Errors = null;
            }
            finally
            {
                _statusRequestPending = false;
                UpdatePrinterErrors();
            }
        }

        private void UpdatePrinterErrors()
        {
            // Before any status has been received, Errors is left as it is.
            if (Status == null)
                return;

            // A HashSet keeps each display name once even if several checks map to the same name.
            var errorsList = new HashSet<String>();

            // LM640 ErrorID check
            var errorState = (ELMErrorID)Status.ErrorID;
            // ErrorID is read as a flag set, so every set flag adds its name; Unknown and PowerDip
            // are never reported.
            foreach (ELMErrorID errorType in Enum.GetValues(typeof(ELMErrorID)))
            {
                if (errorType == ELMErrorID.Unknown)
                    continue;

                if (errorType == ELMErrorID.PowerDip)
                    continue;

                if (errorState.HasFlag(errorType))
                    errorsList.Add(DisplayAttributeHelper.GetDisplayName(errorType));
            }

            // LM640 MainBayStatus check
            if (Status.MainBayStatus == EBayStatus.MediaPresentJammed)
                errorsList.Add(DisplayAttributeHelper.GetDisplayName(CommandResultStatus.EErrorID.MediaJam));
            if (Status.MainBayStatus == EBayStatus.NoMedia)
                errorsList.Add(DisplayAttributeHelper.GetDisplayName(CommandResultStatus.EErrorID.NoMediaInstalled));

            // LM640 CutterStatus check
            if (Status.CutterStatus == ECutterStatus.Jammed)
                errorsList.Add(DisplayAttributeHelper.GetDisplayName(CommandResultStatus.EErrorID.CutterJam));

            if (Status.MainBayStatus == EBayStatus.BayOpenMediaPresenceUnknown)
                errorsList.Add(DisplayAttributeHelper.GetDisplayName(CommandResultStatus.EErrorID.DoorOpen));

            // LM640 EPS check
            if (Status.EPSStatus != DYMO.PrinterCommands.EPowerSupply.Present)
            {
                // A low or critically low battery is an error only when the external power supply
                // is not present.
                if (Status.BatteryStatus == EBatteryStatus.Low || Status.BatteryStatus == EBatteryStatus.CriticallyLow)
                    errorsList.Add(DisplayAttributeHelper.GetDisplayName(CommandResultStatus.EErrorID.DYMOBatteryTooLow));
            }

            Errors = errorsList.ToArray();
        }

        /// <summary>
        /// Trims and parses the SKU text as an integer and casts it without range checking, so " 12
        /// " gives (ETapeWidth)12. Blank or non-numeric text gives Unknown.
        /// </summary>
        private ETapeWidth GetParsedTapeWidth(string tapeWidthString)
        {
            var tapeWidth = ETapeWidth.Unknown;
            if (!string.IsNullOrWhiteSpace(tapeWidthString))
            {
                if (int.TryParse(tapeWidthString.Trim(), out var tapeWidthInt))
                {
                    tapeWidth = (ETapeWidth) tapeWidthInt;
                }
            }

            return tapeWidth;
        }

        public IFirmwarePrinterManager GetFirmwarePrinterManager()
        {
            return _firmwarePrinterManager;
        }
    }
}
