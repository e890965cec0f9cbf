/*
 * Keeps track of the label stock that is selected for the current printer, and of the list of
 * label stock that printer can use. That list comes from LabelInfoFactory and has custom labels
 * from an imported file merged in. Printer, event and preference services are resolved lazily.
 * Resolving the printer service also subscribes to printer changes, which reload the list and
 * reselect a label. Each change of the current label is saved as the printer's last-used label and
 * published as a ConsumableChangedEvent. An undo command reads and restores that same current
 * label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.CrossPlatform.Services.ServiceImplementations.UndoService;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using ServiceLocator = DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    [DYMOServiceExport(typeof(IConsumableService))]
    public class ConsumableService : IConsumableService
    {
        /// <summary>
        /// Custom labels returned by the most recent file import; AddCustomLabelInfos merges them
        /// into _labelInfos each time the list is rebuilt.
        /// </summary>
        EnumerableCollection<ILabelInfo<IPaperInfo>> _customLabelsFromFile;
        /// <summary>
        /// Label stock for the current printer; it stays null until a printer exists and is
        /// replaced on every reload.
        /// </summary>
        EnumerableCollection<ILabelInfo<IPaperInfo>> _labelInfos;
        IDYMOEventService _eventService;
        IPrinterService _printService;
        IConsumableServicePreferences _consumableServicePreferences;
        /// <summary>
        /// Persisted custom labels, read from preferences on first use and written back after each
        /// import.
        /// </summary>
        EnumerableCollection<ILabelInfo<IPaperInfo>> _customLabels;
        UndoCommand _cmdForUndoService;
        ILabelInfo<IPaperInfo> _currentLabelInfo;


        public ConsumableService()
        {
            CurrentLabelInfoSelection = ELabelInfoSelection.System;
        }


        protected IDYMOEventService EventService
        {
            get
            {
                // Lazy-load
                if (_eventService == null)
                {
                    _eventService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
                }
                return _eventService;
            }
        }

        protected IPrinterService PrinterService
        {
            get
            {
                // Lazy-load
                if (_printService == null)
                {
                    // The printer-change subscription is made only here, so printer changes are
                    // not handled until something first reads PrinterService.
                    _printService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>().Value;
                    EventService.GetEvent<PrinterChangedEvent>().Subscribe(PrinterChanged, EDYMOEventType.Normal, "PrinterService");
                }
                return _printService;
            }
        }

        public IConsumableServicePreferences ConsumableServicePreferences
        {
            get
            {
                // Lazy-load
                if (_consumableServicePreferences == null)
                {
                    _consumableServicePreferences = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IPreferenceService>().Value;
                }
                return _consumableServicePreferences;
            }

            set
            {
                _consumableServicePreferences = value;
            }
        }

        void AddCustomLabelInfos()
        {
            // Does nothing until both a file import has happened and a printer list has been
            // loaded; Contains keeps repeated imports from adding duplicates.
            if (_customLabelsFromFile == null || _labelInfos == null)
            {
                return;
            }
            foreach (var c in _customLabelsFromFile)
            {
                if (!_labelInfos.Contains(c))
                {
                    _labelInfos.Add(c);
                }
            }
        }

        public void ImportCustomLabelsFromFile(string fileName, out ILabelInfo<IPaperInfo> first)
        {
            // The order matters: the imported labels are appended to the persisted list, then
            // merged into the current printer's list, and only then is the whole list saved back
            // to preferences.
            _customLabelsFromFile =  CustomLabelInfoFactory.Instance.AddToCustomLabelInfos(fileName, out first);
            CustomLabels.AddRange(_customLabelsFromFile);
            AddCustomLabelInfos();
            ConsumableServicePreferences.CustomLabels = CustomLabels;
        }

        EnumerableCollection<ILabelInfo<IPaperInfo>> CustomLabels
        {
            get
            {
                if (_customLabels == null)
                {
                    _customLabels = ConsumableServicePreferences.CustomLabels;
                    // On the first read, the factory gets its own collection built from a copy of
                    // the array, so later changes to _customLabels are not made to the factory's
                    // list.
                    CustomLabelInfoFactory.Instance.CustomLabelInfos = new EnumerableCollection<ILabelInfo<IPaperInfo>>(_customLabels.ToArray());           
                }
                return _customLabels;
            }
        }

        private ILabelInfo<IPaperInfo> GetLabelInfoForUndo()
        {
            return CurrentLabelInfo;
        }

        private void SetLabelInfoForUndo(IDYMOCloneable labelInfo)
        {
            // A value that is not an ILabelInfo<IPaperInfo> becomes null through the as cast.
            CurrentLabelInfo = labelInfo as ILabelInfo<IPaperInfo>;
        }

        public UndoCommand CommandForUndoService
        {
            get
            {
                if (_cmdForUndoService == null)
                {
                    // Built once and reused; its get and set delegates read and restore
                    // CurrentLabelInfo, so undoing goes through the property setter, which saves
                    // the label and raises the event.
                    _cmdForUndoService = new UndoCommand
                    {
                        SetCurrentValue = SetLabelInfoForUndo,
                        GetCurrentValue = GetLabelInfoForUndo,
                        Identifier = "The Consumable"
                    };
                }
                return _cmdForUndoService;
            }
        }

        public ILabelInfo<IPaperInfo> CurrentLabelInfo
        {
            get
            {
                // The fallback order is the label last used with the current printer, then the
                // first entry in LabelInfos; reading LabelInfos here can itself load the printer's
                // list first.
                if (_currentLabelInfo == null) // default
                {
                    if (PrinterService.CurrentPrinter != null)
                    {
                        var lastUsedLabelInfo = ConsumableServicePreferences.GetLastUsedLabelInfoByPrinter(PrinterService.CurrentPrinter);
                        if (lastUsedLabelInfo != null)
                        {
                            _currentLabelInfo = lastUsedLabelInfo;
                            CurrentLabelInfoSelection = ELabelInfoSelection.System;
                        }
                    }
                    if (LabelInfos != null)
                    {
                        // take the first if nothing else
                        var first = LabelInfos.FirstOrDefault();
                        if (first != null && _currentLabelInfo == null)
                        {
                            _currentLabelInfo = first;
                            CurrentLabelInfoSelection = ELabelInfoSelection.System;
                        }
                    }
                }
                return _currentLabelInfo;
            }

            private set
            {
                // The assignment takes effect only when a current label already resolves and
                // differs from the value; assigning the same label saves nothing and publishes no
                // event.
                if (CurrentLabelInfo != null && !CurrentLabelInfo.Equals(value))
                {
                    _currentLabelInfo = value;
                    ConsumableServicePreferences.SetLastUsedLabelInfoByPrinter(PrinterService.CurrentPrinter, value);
                    EventService.GetEvent<ConsumableChangedEvent>().Publish(_currentLabelInfo);
                }
            }
        }

        public ELabelInfoSelection CurrentLabelInfoSelection { get; private set; }


        public void SetCurrentLabelInfo(ILabelInfo<IPaperInfo> labelInfo, ELabelInfoSelection selection = ELabelInfoSelection.User, bool refreshList = false)
        {
            // Nothing changes when no current label resolves or when the label is already current.
            if (CurrentLabelInfo == null || CurrentLabelInfo.Equals(labelInfo))
            {
                return;
            }
            // With refreshList, a label that is missing from the list triggers a reload from the
            // factory before the membership check; a label that is still missing is then ignored.
            if (refreshList && !LabelInfos.Contains(labelInfo))
            {
                SetLabelInfosFromLabelInfoFactory();
            }
            if (!LabelInfos.Contains(labelInfo))
            {
                return;
            }

            // The selection is recorded before the assignment, so handlers of
            // ConsumableChangedEvent already see the new selection kind.
            CurrentLabelInfoSelection = selection;
            CurrentLabelInfo = labelInfo;
            if (selection == ELabelInfoSelection.System)  // when the cartridge is sensed for a printer things get a bit more complex.
            {
                // attempt to set the last label used by width if we can !
                ConsumableServicePreferences.LastUsedCartridgeBySize = CurrentLabelInfo;    // this will also mean they will get our cartridge fine in all other printers too
            }
            else // set the last selected cartridge for the printer if user selection
            {
                // For a user pick, the label just set is then replaced by the list entry matching
                // the saved by-size cartridge. The match is by name first and by paper name
                // second; with no saved cartridge, or no match, the user's pick stays.
                var lastCartridgeUsedWithSamePrinterFamily = ConsumableServicePreferences.LastUsedCartridgeBySize;
                if (lastCartridgeUsedWithSamePrinterFamily == null)
                {
                    return;
                }

                // try the exact same one
                var cartridgeFromLastUsedPrinterFamily = LabelInfos.FirstOrDefault(a => a.Name == lastCartridgeUsedWithSamePrinterFamily.Name);
                if (cartridgeFromLastUsedPrinterFamily != null)
                {
                    CurrentLabelInfo = cartridgeFromLastUsedPrinterFamily;
                    return;
                }

                // failing that give the same paper a shot
                var samePaperOnPrinterFamily = LabelInfos.FirstOrDefault(a => a.PaperInfo.Name == lastCartridgeUsedWithSamePrinterFamily.PaperInfo.Name);
                if (samePaperOnPrinterFamily != null)
                {
                    CurrentLabelInfo = samePaperOnPrinterFamily;
                }
            }

        }

        public EnumerableCollection<ILabelInfo<IPaperInfo>> LabelInfos
        {
            get
            {
                // Lazy-load
                // note: this object should be reloaded from LabelsAPI for a new printer having been chosen
                if (_labelInfos == null && PrinterService.CurrentPrinter != null)
                {
                    SetLabelInfosAndSetCurrentLabelInfo(PrinterService.CurrentPrinter);
                }
                return _labelInfos;
            }
        }

        private void SetLabelInfosFromLabelInfoFactory()
        {
            if (PrinterService.CurrentPrinter == null)
            {
                return;
            }

            // IgnoreRegion picks the printer's full list instead of the list filtered by region;
            // either way the list is rebuilt and the imported custom labels are merged back in.
            if (IgnoreRegion)
            {
                _labelInfos = LabelInfoFactory.GetLabelInfosForPrinter(PrinterService.CurrentPrinter.DriverName);
            }
            else
            {
                _labelInfos = LabelInfoFactory.GetRegionableLabelInfosForPrinter(PrinterService.CurrentPrinter.DriverName);
            }

            AddCustomLabelInfos();
        }

        public EnumerableCollection<ILabelInfo<IPaperInfo>> CompatibleLabelInfos
        { // this returns an EnumerableCollection object but just for consistency.
            get
            {
                IEnumerable<ILabelInfo<IPaperInfo>> result;
                // Die-cut stock counts as compatible only when both width and length agree within
                // the 0.01 tolerance given to CloseEnough; other stock is compared on width only.
                if (CurrentLabelInfo is IDieCutLabelInfo)
                {
                    var ctp = (IDieCutLabelInfo)CurrentLabelInfo;
                    var dieCutInfos = LabelInfos.Where(u => u.PaperInfo is IDieCutPaperInfo);
                    var currentDieCutPaperInfo = ctp.PaperInfo;
                    result = dieCutInfos.Where(u => u.PaperInfo.Width.CloseEnough(currentDieCutPaperInfo.Width, 0.01f) 
                        && (u.PaperInfo as IDieCutPaperInfo).Length.CloseEnough(currentDieCutPaperInfo.Length, 0.01f));

                }
                else
                {
                    result = LabelInfos.Where(u => u.PaperInfo.Width.CloseEnough(CurrentLabelInfo.PaperInfo.Width, 0.01f));
                }
                return new EnumerableCollection<ILabelInfo<IPaperInfo>>(result);
            }
        }

        public void ReloadLabelInfos()
        {
            SetLabelInfosFromLabelInfoFactory();
        }

        public bool IgnorePrinterChange { get; set; }

        private void PrinterChanged(PrinterChange printerChange)
        {
            // The reload is skipped while IgnorePrinterChange is set or when the change carries no
            // new printer.
            if (!IgnorePrinterChange && printerChange.NewPrinter != null)
            {
                SetLabelInfosAndSetCurrentLabelInfo(printerChange.NewPrinter);
            }
        }

        public bool IgnoreRegion { get; set; }

        public bool DoesPrinterSupportLabelInfo(ILabelInfo<IPaperInfo> labelInfo, IPrinter printer, string skuNumber = "")
        {
            // A null label with a non-blank SKU counts as supported only in the North American
            // region; otherwise a null label is unsupported, and a non-null one is checked by its
            // SKU against the printer's driver and the current region.
            if (labelInfo == null && !string.IsNullOrWhiteSpace(skuNumber) &&
                DYMORegionHelper.CurrentRegion == EDYMO_Region.NorthAmerica)
            {
                return true;
            }
            if (labelInfo == null)
            {
                return false;
            }

            return LabelInfoFactory.IsSkuCompatibleWithRegion(printer.DriverName, labelInfo.SKU, DYMORegionHelper.CurrentRegion);
        }

        public EnumerableCollection<ILabelInfo<IPaperInfo>> ConsumablesForPrinter(string driverName)
        {
            var labels = LabelInfoFactory.GetRegionableLabelInfosForPrinter(driverName);

            // Die cut are always compatible
            if (labels.FirstOrDefault() is IDieCutLabelInfo)
            {
                foreach (var label in CustomLabels)
                {
                    if (!labels.Contains(label))
                    {
                        labels.Add(label);
                    }
                }
            }
            return labels;
        }

        public ILabelInfo<IPaperInfo> DefaultPaperForPrinter(IPrinter printer, bool checkLastPrinter = true)
        {
            ILabelInfo<IPaperInfo> r = null;
            var availableLabels = LabelInfoFactory.GetRegionableLabelInfosForPrinter(printer.DriverName);
            // The printer's last-used label is taken only if it is still in that printer's
            // regionable list.
            if (checkLastPrinter)
            {
                var lastLabelInfo = ConsumableServicePreferences.GetLastUsedLabelInfoByPrinter(printer);
                if (lastLabelInfo != null && availableLabels.Contains(lastLabelInfo))
                {
                    r = lastLabelInfo;
                }
            }

            if (r == null)
            {
                // let's find;
                var isLabelManager = printer != null && printer.PrinterFamily == EPrinterFamily.LabelWriter;
                // The SKU is chosen by printer family and region. For example, a LabelWriter in
                // the North American region looks for a SKU containing "30251", while a printer of
                // another family outside that region looks for "S0923310". If no SKU matches, the
                // first available label is used.
                var find = isLabelManager ? FindLabelOfSku(availableLabels, "30251", "S0722370") : FindLabelOfSku(availableLabels, "45013", "S0923310");
                if (find != null)
                {
                    r = find;
                }
                else
                {
                    r = availableLabels.FirstOrDefault();
                }
            }
            return r;
        }

        private ILabelInfo<IPaperInfo> FindLabelOfSku(EnumerableCollection<ILabelInfo<IPaperInfo>> labelInfos, string skuNumberNA, string skuNumberEMEA)
        {
            var skuNumber = DYMORegionHelper.CurrentRegion == EDYMO_Region.NorthAmerica ? skuNumberNA : skuNumberEMEA;
            // Matching uses Contains, so a SKU that merely includes the number also matches, and
            // the first such entry wins.
            return labelInfos.FirstOrDefault(u => u.SKU.Contains(skuNumber));
        }

        private void SetLabelInfosAndSetCurrentLabelInfo(IPrinter currentPrinter)
        {
            SetLabelInfosFromLabelInfoFactory();
            var consumableSet = false;
            var communication = currentPrinter.PrinterCommunication;
            // consumableSet becomes true whenever the printer reports a sensed consumable, even if
            // SetCurrentLabelInfo declines it, so the default paper is then not applied.
            if (communication is IConsumableDetection)
            {
                var cd = (IConsumableDetection)communication;
                if (cd.CurrentConsumable != null)
                {
                    SetCurrentLabelInfo(cd.CurrentConsumable, ELabelInfoSelection.System);
                    consumableSet = true;
                }
            }

            if (!consumableSet)
            {
                CurrentLabelInfo = DefaultPaperForPrinter(currentPrinter);
            }
        }
    }
}
