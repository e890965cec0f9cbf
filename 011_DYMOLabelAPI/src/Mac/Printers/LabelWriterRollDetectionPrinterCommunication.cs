/*
 * Tracks the roll loaded in a Mac LabelWriter with roll detection. UpdatePrinterStatus reads raw
 * status from the gateway and parses roll validity, remaining label count and inserted SKU. It
 * resolves the SKU to label info valid in the current region and publishes the results through
 * property changes and the ConsumableChanged, RollStatusChanged and UnknownLabelInserted events. A
 * 5-second timer polls while the regular status timer is stopped, but only when
 * NonActiveStatusEnabled is true. Starting the regular timer halts that poll and runs a one-off
 * background refresh.
 */
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.LabelAPI.Mac.Printers
{
    internal class LabelWriterRollDetectionPrinterCommunication : LabelWriterLegacyPrinterCommunication, IRollStatus, IConsumableDetection, INonActiveStatus, ISDKHelperMethods
    {
        #region variables
        /// <summary>
        /// Resolved once for the type and shared by all instances; IsRegionCompatible and the log
        /// message read its Region.
        /// </summary>
        private static IRegionHelper _regionHelper = ServiceLocator.Instance.CreateTypeFromInterface<IRegionHelper>();
        private Timer _nonActivePrinterStatusTimer; // Non active printer status refresh timer
        /// <summary>
        /// Holds the last non-null consumable. ConsumableChanged receives it as the previous roll,
        /// so removing a roll reports null together with the roll that was removed.
        /// </summary>
        private ILabelInfo<IPaperInfo> _lastKnownRoll; // last consumable that was inserted to the printer
        private bool _statusUpdateInProgress; // Refreshing printer status is now in progress
        /// <summary>
        /// Compared with the new validity so UnknownLabelInserted fires only when the state first
        /// becomes UnknwonRollInserted.
        /// </summary>
        private ERollValidity _lastRollValidity; // Printer roll validity on last updatePrinterStatus call (VALID, EMPTY, INVALID ...)
        private int _labelsRemaining;
        private ERollValidity _rollValidity;
        private ILabelInfo<IPaperInfo> _currentConsumable;
        private bool _nonActiveStatusEnabled;
        #endregion

        #region public interface implementations
        #region IConsumableDetection
        public event ConsumableChangedDelegate ConsumableChanged;
        #endregion

        #region IRollStatus
        public event EventHandler RollStatusChanged;

        #endregion

        #region INonActiveStatus
        public event EventHandler UnknownLabelInserted;
        #endregion

        #region IRollStatus interface implementation

        public int LabelsRemaining
        {
            get { return _labelsRemaining; }
            private set
            {
                _labelsRemaining = value;
                OnPropertyChanged("LabelsRemaining");
            }
        }

        public ERollValidity RollValidity
        {
            get { return _rollValidity; }
            private set
            {
                _rollValidity = value;
                OnPropertyChanged("RollValidity");
            }
        }

        #endregion

        #region IConsumableDetection interface implementation
        public ILabelInfo<IPaperInfo> CurrentConsumable
        {
            get { return _currentConsumable; }
            private set
            {
                // Assigning a value ComparisonHelper.AreEqual considers equal does nothing, so the
                // property change and ConsumableChanged fire only on a change.
                if (!ComparisonHelper.AreEqual(_currentConsumable, value))
                {
                    _currentConsumable = value;
                    OnPropertyChanged("CurrentConsumable");
                    if (ConsumableChanged != null)
                    {
                        // Handlers see the previous roll because _lastKnownRoll is updated only
                        // after this call.
                        ConsumableChanged(value, _lastKnownRoll);
                    }
                    // A null value keeps the previous roll, so _lastKnownRoll survives a removal.
                    _lastKnownRoll = value ?? _lastKnownRoll;
                }
            }
        }
        #endregion

        #region INonActiveStatus interface implementation
        public bool NonActiveStatusEnabled
        {
            get { return _nonActiveStatusEnabled; }
            set
            {
                // Only switching to true starts an immediate background refresh. Switching to
                // false just makes the poll timer's handler skip its refresh.
                if (value != _nonActiveStatusEnabled)
                {
                    _nonActiveStatusEnabled = value;
                    if (value)
                    {
                        // Act like a printer just got attached && we received printer capabilities
                        // Refresh last known printer consumable
                        var bw = new BackgroundWorker();
                        bw.DoWork += (_, __) => UpdatePrinterStatus();
                        bw.RunWorkerAsync();
                    }
                }
            }
        }
        #endregion

        #region IConsumableDetection interface implementation
        /// <summary>
        /// Refreshes synchronously before returning. If another refresh is already running, the
        /// current value is returned without waiting for it.
        /// </summary>
        public ILabelInfo<IPaperInfo> GetCurrentConsumable()
        {
            UpdateConnectionStatus();
            UpdatePrinterStatus();
            return CurrentConsumable;
        }
        #endregion

        #region IRollStatus interface implementation
        public void RefreshPrinterStatus()
        {
            UpdateConnectionStatus();
            UpdatePrinterStatus();
        }
        #endregion
        #endregion
        
        public LabelWriterRollDetectionPrinterCommunication(MacPrinter printer)
            : base(printer, new PrinterCommunicationDecorator(), new RollDetectionPrintDecorator())
        {
            // The 5000 ms poll starts at construction. Its handler refreshes only when
            // NonActiveStatusEnabled is true.
            _nonActivePrinterStatusTimer = new Timer(5000);
            _nonActivePrinterStatusTimer.Elapsed += _nonActivePrinterStatusTimer_Elapsed;
            _nonActivePrinterStatusTimer.Start();
        }

        internal override void UpdatePrinterStatus()
        {
            // A call that arrives while another refresh is running returns at once and does
            // nothing.
            if (_statusUpdateInProgress)
                return;
            var forceStatusHide = false;
            ILabelInfo<IPaperInfo> newConsumable = null;
            try
            {
                _statusUpdateInProgress = true;
                // When disconnected, the consumable is cleared on the main thread. The finally
                // block still runs, sets CurrentConsumable to null on this thread and raises
                // RollStatusChanged.
                if (!Connected)
                {
                    ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper>().InvokeOnMainThread(() => CurrentConsumable = null);
                    return;
                }
                //first deal with roll information and insertion information
                var result = PrintingSupportGateway.GetStatus(Printer);
                // An empty status reply activates the driver extension and retries once. If that
                // also fails, forceStatusHide makes the finally block leave the consumable and
                // events untouched.
                if (result == null || result.Length == 0)
                {
                    PrintingSupportGateway.ActivateDriverExtension();
                    result = PrintingSupportGateway.GetStatus(Printer);
                    if (result == null || result.Length == 0)
                    {
                        forceStatusHide = true;
                        return;
                    }
                }
                var s = new CommandResultStatusRollDetection();
                s.SetRawBytes(result);
                // MediaMismatch means an unknown roll and NoMediaInsert means no roll. Every other
                // main bay status counts as a valid roll.
                if (s.MainBayStatus == CommandResultStatus.EMainBayStatus.MediaMismatch)
                    RollValidity = ERollValidity.UnknwonRollInserted;
                else if (s.MainBayStatus == CommandResultStatus.EMainBayStatus.NoMediaInsert)
                    RollValidity = ERollValidity.NoRollInserted;
                else
                    RollValidity = ERollValidity.ValidRollInserted;
                // The setter raises a property change on every refresh, even when the count is
                // unchanged.
                LabelsRemaining = s.RemainingLabelCount;
                if (!string.IsNullOrEmpty(s.InsertedSKU) && RollValidity == ERollValidity.ValidRollInserted)
                {
                    // Takes the first label info whose SKU matches and whose region is Universal
                    // or the current region. If none matches, the roll is reported as not inserted
                    // and the mismatch is logged.
                    var insertedLabelInfo = LabelInfoFactory.GetAllLabelInfos().Where(p => p.SKU == s.InsertedSKU && IsRegionCompatible(p)).
                        FirstOrDefault();
                    if (insertedLabelInfo != null)
                        newConsumable = insertedLabelInfo;
                    else
                    {
                        newConsumable = null;
                        RollValidity = ERollValidity.NoRollInserted;
                        DYMOLog.Info(String.Format("User inserted SKU {0} which is not compatible with region {1}. Printer will report that no consumable is inserted"
                            , s.InsertedSKU, _regionHelper.Region));
                    }
                }
                else
                    newConsumable = null;

                // Fires only on the transition into an unknown roll: Valid then Unknown fires,
                // Unknown then Unknown does not.
                if (RollValidity == ERollValidity.UnknwonRollInserted && _lastRollValidity != ERollValidity.UnknwonRollInserted && UnknownLabelInserted != null)
                    UnknownLabelInserted(this, EventArgs.Empty);
                _lastRollValidity = RollValidity;
            }
            finally
            {
                // The flag is cleared before publishing, so a handler that calls
                // UpdatePrinterStatus again gets a full refresh rather than an early return.
                _statusUpdateInProgress = false;
                if (!forceStatusHide)
                {
                    CurrentConsumable = newConsumable;
                    if (RollStatusChanged != null)
                    {
                        RollStatusChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Once the regular status timer runs, the slower poll stops, and a background refresh
        /// reports the loaded roll right away.
        /// </summary>
        internal override void StartStatusTimer()
        {
            base.StartStatusTimer();
            _nonActivePrinterStatusTimer.Stop();

            // Act like a printer just got attached && we received printer capabilities
            // Refresh last known printer consumable
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (_, __) => UpdatePrinterStatus();
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// With the regular timer stopped, the 5-second poll resumes.
        /// </summary>
        internal override void StopStatusTimer()
        {
            base.StopStatusTimer();
            _nonActivePrinterStatusTimer.Start();
        }

        #region Event handlers
        /// <summary>
        /// Runs on a System.Timers thread pool thread, so it can overlap other refreshes; the
        /// in-progress flag drops such overlaps.
        /// </summary>
        private void _nonActivePrinterStatusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (NonActiveStatusEnabled)
                UpdatePrinterStatus();
        }
        #endregion

        /// <summary>
        /// A label fits when its region is Universal or equals the region reported by the shared
        /// region helper.
        /// </summary>
        private bool IsRegionCompatible(ILabelInfo<IPaperInfo> labelInfo)
        {
            return (labelInfo.Region == EDYMO_Region.Universal || labelInfo.Region == _regionHelper.Region);
        }
    }
}
