/*
 * Tracks a Bluetooth Low Energy label maker from its advertisements instead of by polling. Each
 * advertisement refreshes a timestamp. When it carries manufacturer data, it also updates battery,
 * charging, errors and the inserted tape. UpdateConnectionStatus turns the age of the timestamp
 * into IsConnected, and a handler on IsConnectedChanged rebuilds the error list whenever that
 * event fires.
 */
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common; 
using DYMO.PrinterCommands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Printers
{
    internal class LabelManagerBLEPrinterCommunication : BaseLabelManagerLegacyPrinterCommunication, Public.Interfaces.IBLEConnectionStatus
    {
        public LabelManagerBLEPrinterCommunication(string printerName, IPrinterCommunicationDecorator printerCommDecorator, IPrintDecorator printDecorator) :
            base(printerName, printerCommDecorator, printDecorator)
        {

            // Starting the clock here counts the printer as connected for its first ten seconds,
            // before any advertisement arrives.
            _lastAdvertisementReceived = DateTime.Now;

            IsConnectedChanged += LabelManagerBLEPrinterCommunication_IsConnectedChanged;
        }

        DateTime _lastAdvertisementReceived;
        BLE.LM640ManufacturerData _manufacturerData;

        protected override Task UpdateConnectionStatus()
        {
            // More than ten seconds of silence means disconnected: 10.5 seconds since the last
            // advertisement gives false, while exactly 10 gives true.
            if (DateTime.Now.Subtract(_lastAdvertisementReceived).TotalSeconds > 10)
            {
                IsConnected = false;
            }
            else
            {
                IsConnected = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// No status request is sent; AdvertisementReceived refreshes battery, charging, errors and
        /// tape instead.
        /// </summary>
        internal override Task UpdatePrinterStatus()
        {
            return Task.CompletedTask;
        }
        protected void UpdatePrinterErrors()
        {
            List<CommandResultStatus.EErrorID> errors = new List<CommandResultStatus.EErrorID>();

            if (!this.IsConnected)
            {
                errors.Add(CommandResultStatus.EErrorID.DYMONotConnected);
            }

            if (this._manufacturerData != null && _manufacturerData.ErrorID != CommandResultStatus.EErrorID.NotApplicable)
            {
                errors.Add(_manufacturerData.ErrorID);
            }

            // Errors is replaced as a whole with display names; an empty array means no errors,
            // not an unknown state.
            this.Errors = errors.Select(e => DisplayAttributeHelper.GetDisplayName(e)).ToArray();
        }

        protected void UpdateCurrentConsumable(ETapeWidth tapeWidth)
        {
            try
            {
                // An ArgumentException from the tape-width lookup is logged and not rethrown, so
                // one bad advertisement does not stop its processing.
                this.UpdateConsumableFromInsertedTapeWidth("DYMO LabelManager Executive 640", tapeWidth);
            }
            catch (ArgumentException ex)
            {
                DYMOLog.Error(ex);
            }
        }

        public void AdvertisementReceived(byte[] manufacturerData)
        {
            _lastAdvertisementReceived = DateTime.Now;

            // An advertisement without manufacturer data still counts toward being connected.
            if (manufacturerData != null)
            {

                _manufacturerData = new BLE.LM640ManufacturerData(manufacturerData);

                this.BatteryLevel = _manufacturerData.BatteryLevel.ToBatteryPercentage();
                this.IsCharging = _manufacturerData.IsCharging;

                UpdatePrinterErrors();

                UpdateCurrentConsumable(_manufacturerData.TapeWidth);
            }
        }

        private void LabelManagerBLEPrinterCommunication_IsConnectedChanged(object sender, bool isConnnected)
        {
            UpdatePrinterErrors();
        }

        public override void Dispose()
        {
            base.Dispose();

            // Detaches the handler so a disposed instance no longer rebuilds errors.
            IsConnectedChanged -= LabelManagerBLEPrinterCommunication_IsConnectedChanged;
        }
    }
}
