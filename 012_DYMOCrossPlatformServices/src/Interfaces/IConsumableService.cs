/*
 * Contract for the consumable service. It tracks the current label info and how it was chosen,
 * lists all, compatible and per-driver consumables, and checks printer support. It also imports
 * custom labels and reaches per-printer last-used choices through IConsumableServicePreferences.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.UndoService;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public interface IConsumableService : IDYMOService
    {
        bool DoesPrinterSupportLabelInfo(ILabelInfo<IPaperInfo> labelInfo, IPrinter printer, string skuNumber = "");

        ILabelInfo<IPaperInfo> DefaultPaperForPrinter(IPrinter printer, bool checkLastPrinter = true);

        ILabelInfo<IPaperInfo> CurrentLabelInfo { get; }

        bool IgnorePrinterChange { get; set; }
        bool IgnoreRegion { get; set; }
        UndoCommand CommandForUndoService { get; }

        /// <summary>
        /// Selection defaults to User and refreshList to false, so a bare call records a user
        /// choice. Note that default(ELabelInfoSelection) is System, not User.
        /// </summary>
        void SetCurrentLabelInfo(ILabelInfo<IPaperInfo> labelInfo, ELabelInfoSelection selection = ELabelInfoSelection.User, bool refreshList = false);

        ELabelInfoSelection CurrentLabelInfoSelection { get; }


        EnumerableCollection<ILabelInfo<IPaperInfo>> LabelInfos { get; }
        EnumerableCollection<ILabelInfo<IPaperInfo>> ConsumablesForPrinter(string driverName);

        /// <summary>
        /// The first imported label comes back through the out parameter, which an implementation
        /// must assign before it returns normally.
        /// </summary>
        void ImportCustomLabelsFromFile(string fileName, out ILabelInfo<IPaperInfo> first);

        EnumerableCollection<ILabelInfo<IPaperInfo>> CompatibleLabelInfos { get; }

        IConsumableServicePreferences ConsumableServicePreferences { get; set; }
        void ReloadLabelInfos();
    }

    public enum ELabelInfoSelection
    {
        System,
        User
    }

    public interface IConsumableServicePreferences
    {
        EMeasurementType CurrentMeasurementType { get; set; }
        EnumerableCollection<ILabelInfo<IPaperInfo>> CustomLabels { get; set; }
        ILabelInfo<IPaperInfo> LastUsedCartridgeBySize { get; set; }
        /// <summary>
        /// Get and set form a per-printer pair taking an IPrinter, separate from the size-based
        /// LastUsedCartridgeBySize.
        /// </summary>
        ILabelInfo<IPaperInfo> GetLastUsedLabelInfoByPrinter(IPrinter printer);
        void SetLastUsedLabelInfoByPrinter(IPrinter printer, ILabelInfo<IPaperInfo> labelInfo);
    }
}
