/*
 * Exposes status for a two-bay roll printer, giving each consumable, label count, SKU and roll
 * validity once for the left bay and once for the right, plus the active bay and an auto-selection
 * switch.
 */
using DYMO.LabelAPI.Interfaces;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface ITwinRollStatus : IRollSelection
    {
        EActiveBay ActiveBay { get; }

        ILabelInfo<IPaperInfo> ConsumableLeft { get; }
        ILabelInfo<IPaperInfo> ConsumableRight { get; }
        int LabelsRemainingLeft { get; }
        int LabelsRemainingRight { get; }
        string SkuNumberLeft { get; }
        string SkuNumberRight { get; }
        ERollValidity RollValidityLeft { get; }
        ERollValidity RollValidityRight { get; }

        ERollValidity LastRollValidityLeft { get; }
        ERollValidity LastRollValidityRight { get; }

        /// <summary>
        /// The interface gives this flag no setter, so callers change it only through
        /// SetAutoSelection.
        /// </summary>
        bool IsAutoSelection { get; }
        void SetAutoSelection(bool isAuto);
    }
}
