/*
 * Models a two-bay label printer in which each bay has its own consumable, label count, SKU and
 * roll validity. The single-printer properties show whichever bay RollSelection makes active.
 * UpdatePrinterStatus polls the twin status once and sorts the two bay reports into left and
 * right. It derives each bay's validity from bay status, SKU and label lookup, and then assigns
 * the consumables, whose setters publish consumable events for the active bay.
 * SuspendStatusRequests, inherited from the LAN base, stays true during the poll, so a second poll
 * started meanwhile returns at once.
 */
using DYMO.CrossPlatform.Common; 
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Commands;
using System;
using System.Threading.Tasks;
using ILabelManager = DYMO.LabelAPI.Interfaces.ILayoutManager;
using PrinterStatus = DYMO.PrinterCommands.PrinterStatus;

namespace DYMO.LabelAPI.Printers
{
    internal class LabelWriter550TwinTurboPrinterCommunication : LabelWriterLANConfigPrinterCommunication, ITwinRollStatus, IRollSelection
    {
        public LabelWriter550TwinTurboPrinterCommunication(string printerName, string driverName, IPrinterCommunicationDecorator printCommDecorator, IPrintDecorator printDecorator, ERollSelection rollSelection) :
            base(printerName, driverName, printCommDecorator, printDecorator)
        {
            RollSelection = rollSelection;
        }

        public ERollSelection RollSelection { get; private set; }

        public void SetRollSelection(ERollSelection roll)
        {
            RollSelection = roll;

            // Every call publishes a roll status event, even when the selection is unchanged.
            this.PublishRollStatusChangedEvent();
        }

        public EActiveBay ActiveBay
        {
            get
            {
                // Only Left and AutoLeft select the left bay; Right, AutoRight and Auto all select
                // the right bay.
                if (RollSelection == ERollSelection.AutoLeft || RollSelection == ERollSelection.Left)
                {
                    return EActiveBay.Left;
                }
                else
                {
                    return EActiveBay.Right;
                }
            }
        }

        LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> _consumableLeft;
        LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> _lastConsumableLeft;
        public LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> ConsumableLeft
        {
            get
            {
                return _consumableLeft;
            }
            protected set
            {
                // When the new value equals the current one, the setter stops, unless the current
                // consumable is null and the bay reports a non-blank SKU. That case is an
                // unrecognised roll, and it republishes the event on each assignment. For example,
                // current null and new null with a non-blank SKU publishes, while the same with a
                // blank SKU returns.
                if (ComparisonHelper.AreEqual(_consumableLeft, value))
                {
                    if (_consumableLeft != null || string.IsNullOrWhiteSpace(this.SkuNumberLeft))
                        return;
                }
                else
                {
                    _consumableLeft = value;
                    OnPropertyChanged();
                }

                // Only the active bay publishes consumable events; the left bay changes silently
                // while the right bay is active.
                if (ActiveBay == EActiveBay.Left)
                    this.PublishConsumableChangedEvent(value, _lastConsumableLeft, this.SkuNumberLeft);

                // Keeps the most recent non-null consumable, so the event's previous value
                // survives removal of the roll.
                _lastConsumableLeft = value != null ? value : _lastConsumableLeft;
            }
        }

        LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> _consumableRight;
        LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> _lastConsumableRight;
        public LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> ConsumableRight
        {
            get
            {
                return _consumableRight;
            }
            protected set
            {
                // Follows the same rules as ConsumableLeft, keyed on the right bay's SKU and
                // published only while the right bay is active.
                if (ComparisonHelper.AreEqual(_consumableRight, value))
                {
                    if (_consumableRight != null || string.IsNullOrWhiteSpace(this.SkuNumberRight))
                        return;
                }
                else
                {
                    _consumableRight = value;
                    OnPropertyChanged();
                }

                if (ActiveBay == EActiveBay.Right)
                    this.PublishConsumableChangedEvent(value, _lastConsumableRight, this.SkuNumberRight);

                _lastConsumableRight = value != null ? value : _lastConsumableRight;
            }
        }

        int _labelsRemainingLeft;
        public int LabelsRemainingLeft
        {
            get
            {
                return _labelsRemainingLeft;
            }
            protected set
            {
                // PropertyChanged fires on every assignment, including when the count is
                // unchanged.
                _labelsRemainingLeft = value;

                OnPropertyChanged();
            }
        }

        int _labelsRemainingRight;
        public int LabelsRemainingRight
        {
            get
            {
                return _labelsRemainingRight;
            }
            protected set
            {
                _labelsRemainingRight = value;

                OnPropertyChanged();
            }
        }

        string _skuNumberLeft;
        public string SkuNumberLeft
        {
            get
            {
                return _skuNumberLeft;
            }
            private set
            {
                // SKUs change only inside UpdatePrinterStatus and raise no PropertyChanged.
                _skuNumberLeft = value;
            }
        }

        string _skuNumberRight;
        public string SkuNumberRight
        {
            get
            {
                return _skuNumberRight;
            }
            private set
            {
                _skuNumberRight = value;
            }
        }

        ERollValidity _rollValidityLeft = ERollValidity.NotPresent;
        public ERollValidity RollValidityLeft
        {
            get
            {
                return _rollValidityLeft;
            }
            protected set
            {
                _rollValidityLeft = value;

                OnPropertyChanged();
            }
        }

        ERollValidity _rollValidityRight = ERollValidity.NotPresent;
        public ERollValidity RollValidityRight
        {
            get
            {
                return _rollValidityRight;
            }
            protected set
            {
                _rollValidityRight = value;

                OnPropertyChanged();
            }
        }

        ERollValidity _lastRollValidityLeft;
        public ERollValidity LastRollValidityLeft
        {
            get
            {
                return _lastRollValidityLeft;
            }
            protected set
            {
                // Holds the validity from before the latest poll; IsUnknownLabelInserted compares
                // it with the current one.
                _lastRollValidityLeft = value;
            }
        }

        ERollValidity _lastRollValidityRight;
        public ERollValidity LastRollValidityRight
        {
            get
            {
                return _lastRollValidityRight;
            }
            protected set
            {
                _lastRollValidityRight = value;
            }
        }

        public bool IsAutoSelection
        {
            get
            {
                // True for Auto, AutoLeft and AutoRight.
                return (RollSelection != ERollSelection.Left && RollSelection != ERollSelection.Right);
            }
        }

        public void SetAutoSelection(bool auto)
        {
            if (auto)
            {
                // Turning auto on keeps the current bay, and a selection that is already automatic
                // is left as it is.
                switch (RollSelection)
                {
                    case ERollSelection.Left:
                        SetRollSelection(ERollSelection.AutoLeft);
                        break;
                    case ERollSelection.Right:
                        SetRollSelection(ERollSelection.AutoRight);
                        break;
                }
            }
            else
            {
                switch (RollSelection)
                {
                    // Turning auto off pins a bay: Auto and AutoLeft become Left, AutoRight
                    // becomes Right, and Left or Right stay put.
                    case ERollSelection.Auto:
                    case ERollSelection.AutoLeft:
                        SetRollSelection(ERollSelection.Left);
                        break;
                    case ERollSelection.AutoRight:
                        SetRollSelection(ERollSelection.Right);
                        break;
                }
            }
        }

        public bool IsLabelInfoUpdatedInOtherBay
        {
            get;
        }

        public override LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> CurrentConsumable
        {
            get
            {
                // This and the single-bay overrides below choose the left or right value by
                // ActiveBay at the moment they are read.
                return (ActiveBay == EActiveBay.Left) ? ConsumableLeft : ConsumableRight;
            }
        }

        public override int LabelsRemaining
        {
            get
            {
                return (ActiveBay == EActiveBay.Left) ? LabelsRemainingLeft : LabelsRemainingRight;
            }
        }

        public override string SkuNumber
        {
            get
            {
                return (ActiveBay == EActiveBay.Left) ? SkuNumberLeft : SkuNumberRight;
            }
        }

        public override ERollValidity RollValidity
        {
            get
            {
                return (ActiveBay == PrinterCommands.EActiveBay.Left) ? RollValidityLeft : RollValidityRight;
            }
        }

        public override ERollValidity LastRollValidity
        {
            get
            {
                return (ActiveBay == EActiveBay.Left) ? LastRollValidityLeft : LastRollValidityRight;
            }
        }

        public override bool IsUnknownLabelInserted
        {
            get
            {
                // True only on the poll where the active bay turns Invalid. For example, last
                // Valid with current Invalid gives true, and the next poll, with both Invalid,
                // gives false.
                return ((ActiveBay == EActiveBay.Left && RollValidityLeft == ERollValidity.Invalid && LastRollValidityLeft != ERollValidity.Invalid) ||
                    (ActiveBay == EActiveBay.Right && RollValidityRight == ERollValidity.Invalid && LastRollValidityRight != ERollValidity.Invalid));
            }
        }

        internal override async Task UpdatePrinterStatus()
        {
            // Skips the poll while disconnected, or while another poll or a LAN configuration
            // exchange holds SuspendStatusRequests.
            if (IsConnected == false) return;

            if (SuspendStatusRequests) return;

            bool aborted = false;
            // SKUs are cleared before the request, so they stay empty if the poll aborts.
            this.SkuNumberLeft = string.Empty;
            this.SkuNumberRight = string.Empty;

            LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> newConsumableLeft = null;
            LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> newConsumableRight = null;

            try
            {
                // Set inside the try so that the finally always releases it, whether the poll
                // succeeds, aborts or throws.
                SuspendStatusRequests = true;

                ICommandResult<Lw550TwinPrinterStatus> commandResult;

                PrinterStatus activeBayStatus;

                PrinterStatus otherBayStatus;

                try
                {
                    var command = PrinterStatusCommand<Lw550TwinPrinterStatus>.GetReadCommand();

                    commandResult = await base.PrinterCommunicationDecorator.GetCommandProcessor(this).ProcessCommand(command);

                }
                catch (Exception ex)
                {
                    // Any failure of the request aborts the poll without logging; consumables and
                    // validities keep their previous values.
                    string message = ex.Message;
                    aborted = true;
                    return;
                }

                if (commandResult == null ||
                    commandResult is EmptyCommandResult<Lw550TwinPrinterStatus> ||
                    commandResult.Result == null)
                {
                    // A null, empty or result-less reply is also treated as an abort.
                    aborted = true;
                    return;
                }

                activeBayStatus = commandResult.Result.ActiveBayStatus;
                otherBayStatus = commandResult.Result.OtherBayStatus;

                // The printer reports an active bay and an other bay. When its active bay is Right
                // the two are swapped, so from here activeBayStatus holds the left bay and
                // otherBayStatus the right one, despite their names.
                if (commandResult.Result.ActiveBay == EActiveBay.Right)
                {
                    activeBayStatus = commandResult.Result.OtherBayStatus;
                    otherBayStatus = commandResult.Result.ActiveBayStatus;
                }

                // The busy check reads the printer's own active bay, not the swapped one. A busy
                // or printing printer aborts the poll and leaves the previous state in place.
                if (commandResult.Result.ActiveBayStatus.PrintStatus == EPrintStatus.Busy ||
                    commandResult.Result.ActiveBayStatus.PrintStatus == EPrintStatus.Printing)
                {
                    aborted = true;
                    return;
                }

                // The previous validities are saved before any is overwritten.
                this.LastRollValidityLeft = RollValidityLeft;
                this.LastRollValidityRight = RollValidityRight;

                // Each bay's validity is settled in three passes. Bay status gives a first value,
                // the lookup in UpdateConsumable may replace it, and a blank SKU turns a remaining
                // Invalid into NotPresent. For example, a counterfeit report with an empty SKU
                // goes Invalid, then Invalid, then NotPresent. Each pass assigns through the
                // property, so PropertyChanged can fire several times in one poll.
                RollValidityLeft = UpdateRollValidity(activeBayStatus.MainBayStatus);
                RollValidityRight = UpdateRollValidity(otherBayStatus.MainBayStatus);

                LabelsRemainingLeft = activeBayStatus.LabelCount;
                LabelsRemainingRight = otherBayStatus.LabelCount;

                (LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> newConsumable, ERollValidity rollValidity) = UpdateConsumable(activeBayStatus.InsertedSKU, RollValidityLeft);
                newConsumableLeft = newConsumable;
                RollValidityLeft = rollValidity;

                (newConsumable, rollValidity) = UpdateConsumable(otherBayStatus.InsertedSKU, RollValidityRight);
                newConsumableRight = newConsumable;
                RollValidityRight = rollValidity;

                // Any state other than Invalid or NotPresent exposes the reported SKU; those two
                // expose an empty string.
                SkuNumberLeft = (RollValidityLeft == ERollValidity.Invalid || RollValidityLeft == ERollValidity.NotPresent) ? string.Empty : activeBayStatus.InsertedSKU;
                SkuNumberRight = (RollValidityRight == ERollValidity.Invalid || RollValidityRight == ERollValidity.NotPresent) ? string.Empty : otherBayStatus.InsertedSKU;

                RollValidityLeft = UpdateRollValidity(RollValidityLeft, activeBayStatus.InsertedSKU);
                RollValidityRight = UpdateRollValidity(RollValidityRight, otherBayStatus.InsertedSKU);
            }
            finally
            {
                SuspendStatusRequests = false;
                // Consumables are assigned only when the poll was not aborted, and only after the
                // flag is cleared. An exception after the reply is read leaves aborted false, so
                // the consumables computed so far, possibly null, are still assigned before the
                // exception propagates.
                if (!aborted)
                {
                    ConsumableLeft = newConsumableLeft;
                    ConsumableRight = newConsumableRight;

                    this.PublishRollStatusChangedEvent();
                }
            }
        }

        ERollValidity UpdateRollValidity(EBayStatus status)
        {
            switch (status)
            {
                // NoMedia maps to NotPresent and a counterfeit report to Invalid; any other bay
                // status, including an unlisted one, maps to Valid.
                case EBayStatus.NoMedia:
                    return ERollValidity.NotPresent;
                case EBayStatus.MediaPresentCounterfeit:
                    return ERollValidity.Invalid;
                default:
                    return ERollValidity.Valid;
            }
        }

        ERollValidity UpdateRollValidity(ERollValidity rollValidity, string insertedSKU)
        {
            // An Invalid roll that reports no SKU is treated as absent; every other combination
            // passes through unchanged.
            if (string.IsNullOrWhiteSpace(insertedSKU) && rollValidity == ERollValidity.Invalid)
            {
                return ERollValidity.NotPresent;
            }

            return rollValidity;
        }

        (LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> labelInfo, ERollValidity rollValidity) UpdateConsumable(string insertedSKU, ERollValidity rollValidity)
        {
            // A lookup happens only for a Valid roll with a SKU; otherwise the validity passes
            // through with no consumable. A SKU unknown to this driver's label catalogue goes to
            // CheckConsumableIsCustom, whose result replaces the validity.
            if (string.IsNullOrEmpty(insertedSKU) || rollValidity != ERollValidity.Valid)
            {
                return (null, rollValidity);
            }

            LabelAPI.Interfaces.ILabelInfo<LabelAPI.Interfaces.IPaperInfo> labelInfo = LabelInfoFactory.GetRegionableLabelInfoForPrinterBySKU(this.DriverName, insertedSKU);

            if (labelInfo == null)
            {
                return (labelInfo: null, rollValidity: CheckConsumableIsCustom(insertedSKU));
            }

            return (labelInfo, rollValidity);
        }
    }
}
