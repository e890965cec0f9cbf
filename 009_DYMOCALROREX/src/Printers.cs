/*
 * Printers holds the list of printer wrappers. It builds them from the runtime printer list, picks
 * a subclass by exact driver name, and adds a second, right-roll entry for each twin-turbo device.
 * Entries keep a stable order by rank, with twin-turbo drivers first, then DUO, then the rest. One
 * printer is current at a time, and changing it raises a cancellable CurrentPrinterChanging event,
 * then CurrentPrinterChanged. AddPrinter and DeletePrinter apply printer install and removal. They
 * reset the whole collection only when sorting moves existing entries; otherwise they add or
 * remove entries one at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using DYMO.CALROREX;
using DYMO.CALROREX.Runtime;
using DYMO.Common.PrinterSupport;
using DYMO.Common;

namespace DYMO.CALROREX
{
    /// <summary>
    /// A handler sets Cancel to veto the switch; the CurrentPrinter setter then keeps the old
    /// printer.
    /// </summary>
    public class CurrentPrinterChangingEventArgs : EventArgs
    {
        public CalrorexPrinter OldPrinter { get; private set; }
        public CalrorexPrinter NewPrinter { get; private set; }
        public bool Cancel { get; set; }
        public CurrentPrinterChangingEventArgs(CalrorexPrinter oldPrinter, CalrorexPrinter newPrinter)
        {
            OldPrinter = oldPrinter;
            NewPrinter = newPrinter;
            Cancel = false;
        }
    }

    public class CurrentPrinterChangedEventArgs : EventArgs
    {
        public CalrorexPrinter OldPrinter { get; private set; }
        public CalrorexPrinter NewPrinter { get; private set; }
        public CurrentPrinterChangedEventArgs(CalrorexPrinter oldPrinter, CalrorexPrinter newPrinter)
        {
            OldPrinter = oldPrinter;
            NewPrinter = newPrinter;
        }
    }

    public class Printers : ObservableCollection<CalrorexPrinter>
    {
        internal const string LM500TS_NAME = "DYMO LabelManager 500TS";
        internal const string MLS_NAME = "DYMO MobileLabeler";
        internal const string LWR_NAME = "DYMO LabelWriter Wireless";
        public event EventHandler<CurrentPrinterChangingEventArgs> CurrentPrinterChanging;
        public event EventHandler<CurrentPrinterChangedEventArgs> CurrentPrinterChanged;

        void NotifyPropertyChanged(String propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Writing to Items directly skips the per-item events, so one Reset plus the Count and
        /// indexer notifications cover the whole batch; CheckReentrancy blocks changes made from
        /// inside a CollectionChanged handler.
        /// </summary>
        protected void AddRange(IEnumerable<CalrorexPrinter> printers)
        {
            CheckReentrancy();
            foreach (var printer in printers)
            {
                this.Items.Add(printer);
            }
            this.NotifyPropertyChanged("Printers");
            this.NotifyPropertyChanged("Count");
            this.NotifyPropertyChanged("Item[]");
            this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Clearing and refilling Items before notifying gives listeners a single Reset instead of
        /// a clear followed by a separate add.
        /// </summary>
        protected void SetRange(IEnumerable<CalrorexPrinter> printers)
        {
            CheckReentrancy();
            this.Items.Clear();
            AddRange(printers);
        }

        private CalrorexPrinter _currentPrinter;
        public CalrorexPrinter CurrentPrinter
        {
            get
            {
                return _currentPrinter;
            }
            set
            {
                // Steps run in order: the veto check, then clearing IsCurrent on every entry, then
                // the swap and flagging the new printer, then the property notification, and last
                // the changed event with both printers.
                if (_currentPrinter != value)
                {
                    var handler1 = CurrentPrinterChanging;
                    if (handler1 != null)
                    {
                        var handlerArgs = new CurrentPrinterChangingEventArgs(_currentPrinter, value);
                        handler1(this, handlerArgs);
                        if (handlerArgs.Cancel)
                        {
                            // Raised even though nothing changed, so listeners re-read the old
                            // value after a veto.
                            NotifyPropertyChanged("CurrentPrinter");
                            return;
                        }
                    }

                    foreach (var p in this.Items)
                    {
                        p.IsCurrent = false;
                    }
                    var oldPrinter = _currentPrinter;
                    _currentPrinter = value;
                    if (_currentPrinter != null)
                    {
                        _currentPrinter.IsCurrent = true;
                        // UseAutoRoll is turned off on the new printer when switching between two
                        // entries that share a Name.
                        if (oldPrinter != null && oldPrinter.Name == _currentPrinter.Name)
                            _currentPrinter.UseAutoRoll = false; // turn off autoroll
                    }

                    NotifyPropertyChanged("CurrentPrinter");
                    var handler2 = CurrentPrinterChanged;
                    if (handler2 != null)
                    {
                        handler2(this, new CurrentPrinterChangedEventArgs(oldPrinter,_currentPrinter));
                    }
                }
            }
        }
        public Printers()
        {
            var printerList = new List<CalrorexPrinter>();
            foreach (var printer in new DYMO.CALROREX.Runtime.Printers())
            {
                Trace.TraceInformation("Adding printer '{0}' to the printers list", printer.Name);
                // Twin-turbo devices get two entries, the default Left roll first and then Right.
                if (CalrorexPrinter.GetIsTwinTurbo(printer))
                {
                    printerList.Add(CreatePrinter(printer));
                    printerList.Add(CreatePrinter(printer, DYMO.Common.RollSelection.Right));
                }
                else
                {
                    printerList.Add(CreatePrinter(printer));
                }
            }
            SortPrinters(printerList);
            InitPrinters(printerList);
        }

        /// <summary>
        /// Only an exact driver-name match picks a subclass; a null, empty or unknown driver name
        /// gives the base CalrorexPrinter.
        /// </summary>
        CalrorexPrinter CreatePrinter(Runtime.Printer printer, RollSelection roll = RollSelection.Left)
        {   
            if (!string.IsNullOrEmpty(printer.DriverName))
            {
                if (printer.DriverName.Equals(LM500TS_NAME))
                    return new LM500TSCalrorexPrinter(this, printer, roll);
                if (printer.DriverName.Equals(MLS_NAME))
                    return new MlsCalrorexPrinter(this, printer, roll);
                if (printer.DriverName.Equals(LWR_NAME))
                    return new LwrCalrorexPrinter(this, printer, roll);
            }
            return new CalrorexPrinter(this, printer, roll);
        }

        /// <summary>
        /// The substring checks are case-sensitive, and a name containing both words ranks 0.
        /// </summary>
        static int GetSortRank(ICalrorexPrinter printer)
        {
            if (printer.DriverName.Contains("Twin"))
                return 0;
            if (printer.DriverName.Contains("DUO"))
                return 1;
            return 2;
        }
        /// <summary>
        /// Ties are broken by position in the original list, so equal ranks keep their order, which
        /// List.Sort alone does not ensure. It returns true only when the order changed; for
        /// example [A rank 2, B rank 0] becomes [B, A] and returns true.
        /// </summary>
        static bool SortPrinters(List<CalrorexPrinter> printers)
        {
            var original = new List<CalrorexPrinter>(printers);
            printers.Sort((p1, p2) =>
                {
                    int r = GetSortRank(p1) - GetSortRank(p2);
                    return r != 0 ? r : original.IndexOf(p1) - original.IndexOf(p2);
                });
            return !printers.SequenceEqual(original);
        }

        /// <summary>
        /// The given sequence is used in its own order, without sorting.
        /// </summary>
        public Printers(IEnumerable<CalrorexPrinter> printers)
        {
            InitPrinters(printers);
        }

        private void InitPrinters(IEnumerable<CalrorexPrinter> printers)
        {
            SetRange(printers);
            // The first entry becomes current; an empty list leaves CurrentPrinter null.
            if (Count > 0)
            {
                CurrentPrinter = this.Items[0];
            }
        }

        public bool IsLabelTypeSupported(Runtime.LabelInfo labelInfo)
        {
            foreach (var printer in this.Items)
            {
                if (printer.IsLabelTypeSupported(labelInfo))
                    return true;
            }
            return false;
        }

        public void UpdateAvalibilityStatus(Label label)
        {
            foreach (var printer in this.Items)
            {
                printer.UpdateAvalibilityStatus(label);
            }
        }

        /// <summary>
        /// The current printer wins when it fits; otherwise the first fitting entry in collection
        /// order is returned, or null when none fits.
        /// </summary>
        public CalrorexPrinter FindPrinterSupportsLabelType(Runtime.LabelInfo labelInfo)
        {
            if (CurrentPrinter != null && CurrentPrinter.IsLabelTypeSupported(labelInfo))
                return CurrentPrinter;
            return this.FirstOrDefault(p => p.IsLabelTypeSupported(labelInfo));
        }

        /// <summary>
        /// Returns true only when the printer matches the runtime categories and a runtime printer
        /// of that name exists. The new entries are added to a copy and sorted; when that moves
        /// anything the collection is rebuilt with one Reset, otherwise the entries are appended in
        /// place.
        /// </summary>
        public bool AddPrinter(InstalledPrinter printer)
        {
            var pp = new DYMO.CALROREX.Runtime.Printers();
            if (pp.DoesPrinterMatchCategories(printer))
            {
                var p = pp[printer.Name];
                if (p != null)
                {
                    var printers = new List<CalrorexPrinter>(){CreatePrinter(p)};
                    if (printers[0].IsTwinTurbo)
                    {
                        printers.Add(CreatePrinter(p, DYMO.Common.RollSelection.Right));
                    }
                    var x = this.Items.ToList();
                    x.AddRange(printers);
                    if (SortPrinters(x))
                        SetRange(x);
                    else if (printers.Count > 1)
                        AddRange(printers);
                    else
                        this.Add(printers[0]);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every entry with the printer's Name is removed, which takes both roll entries of a
        /// twin-turbo device. Removal keeps an ordered list ordered, so a full Reset happens only
        /// when the collection was not in rank order, as with a list passed to the IEnumerable
        /// constructor.
        /// </summary>
        public bool DeletePrinter(InstalledPrinter printer)
        {
            var isAddedOrChanged = false;
            var pp = new DYMO.CALROREX.Runtime.Printers();
            if (pp.DoesPrinterMatchCategories(printer))
            {
                var x = this.Items.ToList();
                var removedPrinters = x.Where(p => p.Name.Equals(printer.Name)).ToList();
                if (removedPrinters.Count > 0)
                {
                    x.RemoveAll(p => removedPrinters.Contains(p));
                    if (SortPrinters(x))
                        SetRange(x);
                    else
                        foreach (var p in removedPrinters)
                            this.Remove(p);
                    isAddedOrChanged = true;
                }
            }
            return isAddedOrChanged;
        }

        /// <summary>
        /// Delegates to a fresh runtime Printers instance and returns its monitor to the caller.
        /// </summary>
        public DYMO.Managed.SpoolerMonitorGateway CreateSpoolerMonitor()
        {
            var pp = new DYMO.CALROREX.Runtime.Printers();
            return pp.CreateSpoolerMonitor();
        }


    }
}
