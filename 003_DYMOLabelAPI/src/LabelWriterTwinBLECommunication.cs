/*
 * Adapts the BLE communication object to one roll of a two-roll printer. Each instance carries a
 * RollSelection that is added to print parameters, limits advertisement copying between objects to
 * the same roll, and picks which advertised fields describe its roll. The right roll reads the
 * Right-prefixed advertisement values, and any other selection uses the base class's main fields.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using System.Collections.Generic;
using System.Linq;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.PortablePrinterDriver;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI
{
    internal class LabelWriterTwinBLECommunication : LabelWriterBLECommunication, IRollSelection
    {
        #region Constructors
        internal LabelWriterTwinBLECommunication(IBLECommunicationsProtocol commsProtocol, ERollSelection roll) : base(commsProtocol)
        {
            RollSelection = roll;
        }

        #endregion Constructors

        #region IRollSelection implementation

        public ERollSelection RollSelection { get; set; }

        public void SetRollSelection(ERollSelection roll)
        {
            RollSelection = roll;
        }
        #endregion

        #region IPrinterModel implmentation
        /// <summary>
        /// Gets the printer model
        /// </summary>
        public override EPrinterModel PrinterModel
        {
            get { return EPrinterModel.LabelWriterTwin; }
        }

        #endregion IPrinterModel implmentation

        #region Methods

        protected override void ApplyPrintParameters(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParameters)
        {
            // The base parameters are applied first so that the roll selection is added on top of
            // them and is not overwritten.
            base.ApplyPrintParameters(labels, printParameters);
            printParameters.RollSelection = RollSelection;
        }

        protected override bool ShouldUpdateAdvertisementDataFromComm(LabelWriterBLECommunication bleComm)
        {
            // The cast cannot fail because the base caller has already checked that both objects
            // have the same runtime type.
            return RollSelection == ((LabelWriterTwinBLECommunication)bleComm).RollSelection;
        }
        public override void UpdateAdvertisementData()
        {
            //The information in Advertisement Data always reflects the swap position
#pragma warning disable 162
            if (RollSelection == ERollSelection.Right)
            {
                if (!CommunicationProtocol.CanConnect)
                    return;
                // The label-info-updated flag is the shared one, not a right-roll value, so both
                // rolls report the same flag.
                UpdateConsumable(LabelInfoFactory.GetLabelInfosForPrinter(DriverName)
                    .FirstOrDefault(a => a.SKU == CommunicationProtocol.AdvertisementReader.RightLabelSKU),
                    CommunicationProtocol.AdvertisementReader.RightNumLabelsAvailable,
                    CommunicationProtocol.AdvertisementReader.RightMediaStatus,
                    CommunicationProtocol.AdvertisementReader.LabelInfoUpdated);
                RSSI = CommunicationProtocol.AdvertisementReader.DeviceRSSI;
            }
            else base.UpdateAdvertisementData();
        }
        #endregion Methods
    }


}

#pragma warning restore 162
