/*
 * Wraps a Bluetooth LE protocol object for one LabelWriter printer and exposes its state through
 * the printer interfaces. Status arrives by two paths: CheckPrinterStatusAsync sends a
 * roll-detection status command and feeds the reply through the StatusResult setter into
 * UpdateStatusInfo, while UpdateAdvertisementData reads the protocol's advertisement reader and
 * goes through UpdateConsumable. Both paths set CurrentConsumable, LabelsRemaining and
 * RollValidity. The State, Connected, InRange and CurrentConsumable setters raise their events
 * only when the value changes. Protocol events are subscribed in the constructor, filtered by
 * sender and re-raised with this object as sender, and Dispose detaches them.
 */
using DYMO.CrossPlatform.Common.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.PortablePrinterDriver;
using DYMO.LabelAPI.Public.CommonClasses;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Resources.Localization;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Used directly for a single-roll printer and as the base of the twin-roll variant, which
    /// overrides the virtual hooks for print parameters and advertisement data.
    /// </summary>
    internal class LabelWriterBLECommunication : IPrint, IPrinterModel, IPrinterVersion, IPrinterError, IPrinterCommunication, IPrinterConnected, ILabelWriterCommunication, ILabelWriterRollRecognitionCommunication, IRollStatus, IConsumableDetection, IBLEInRange, IBLECommunication
    {
        #region Members (local)

        // The current printer status
        private string _skuNumber;
        /// <summary>
        /// Copied from each successful status reply; it keeps its last value when a status check
        /// fails.
        /// </summary>
        private EPrintStatus _currentPrinterStatus;

        private CommandResultStatusRollDetection _status;
        private EPrintState _printState = EPrintState.Idle;


        /// <summary>
        /// The status timer interval: 5000 ms, so a timer-driven status check runs about every five
        /// seconds.
        /// </summary>
        private const int STATUS_INTERVALMS = 5000;
        private IDYMOTimer _statusTimer;

        private ILabelInfo<IPaperInfo> _currentConsumable;

        private bool _connected;
        private bool _inRange;

        /// <summary>
        /// Used as an age limit in seconds by CheckInRangeAsync, and also cast to EBayStatus as the
        /// bay value that marks a roll Invalid.
        /// </summary>
        private const int STALESTATUSSECONDS = 10;
        #endregion Members (local)
        #region Constructors
        internal LabelWriterBLECommunication(IBLECommunicationsProtocol commsProtocol)
        {
            CommunicationProtocol = commsProtocol;
            // Initial count, reported until a status reply or advertisement update overwrites it.
            LabelsRemaining = 186;
            // The five subscriptions here must match the five removals in Dispose, or a disposed
            // object keeps receiving protocol events.
            CommunicationProtocol.CheckConnectEvent += BLECommunications_CheckConnectEvent;
            CommunicationProtocol.PrintStartEvent += BLECommunications_PrintStartEvent;
            CommunicationProtocol.PrintStatusUpdateEvent += BLECommunications_PrintStatusUpdateEvent;
            CommunicationProtocol.PrintStopEvent += BLECommunications_PrintStopEvent;
            CommunicationProtocol.LinkSpeedTooSlowEvent += BLECommunications_LinkSpeedTooSlowEvent;
        }

        protected int MaxLineSize
        {
            get
            {
                // One exact driver-name string gets 162 and every other name gets 84. Because the
                // match is exact, any other spelling falls back to 84.
                return DriverName == "DYMO LabelWriter 5XL Pro" ? 162 : 84;
            }
        }

        #endregion Constructors

        #region Public/Internal

        public EPrintStatus CurrentPrinterStatus
        {
            get { return _currentPrinterStatus; }
        }

        protected EPrintQuality GetPrintQualityForLabel(ILabel<ILayoutManager> label)
        {
            // Any barcode or image object on the label selects the barcode-and-graphics quality,
            // and a label with only text objects gets text quality.
            return label.LayoutManager.LabelObjects.Where(p => p is IBaseBarcodeObject || p is IImageObject).Count() > 0 ? EPrintQuality.pqBarcodeAndGraphics : EPrintQuality.pqText;
        }

        /// <summary>
        /// Hook for UpdateAdvertisementDataFromPrinter. The base version accepts every peer, and
        /// the twin subclass accepts only a peer for the same roll.
        /// </summary>
        protected virtual bool ShouldUpdateAdvertisementDataFromComm(LabelWriterBLECommunication bleComm)
        {
            return true;
        }

        public void UpdateAdvertisementDataFromPrinter(IPrinter printer)
        {
            // Copies state only from a peer of exactly the same runtime type, so single-roll and
            // twin-roll data are never mixed, and the subclass hook can filter further.
            if (!(printer.PrinterCommunication is LabelWriterBLECommunication bleComm))
                return;
            if (bleComm.GetType() != GetType() || !ShouldUpdateAdvertisementDataFromComm(bleComm))
                return;
            UpdateConsumable(bleComm.CurrentConsumable, 
                bleComm.LabelsRemaining,
                bleComm.MediaStatus,
                bleComm.IsLabelInfoUpdated);
            RSSI = bleComm.RSSI;
        }

        public void UpdateConsumable(ILabelInfo<IPaperInfo> currentConsumable, int labelsRemaining, EBayStatus bayStatus, bool isLabelInfoUpdated)
        {
            CurrentConsumable = currentConsumable;
            LabelsRemaining = labelsRemaining;
            MediaStatus = bayStatus;
            IsLabelInfoUpdated = isLabelInfoUpdated;
            // Status checks run in order. A media status equal to the value cast from
            // STALESTATUSSECONDS marks the roll Invalid, even when a consumable is present.
            // Otherwise a null consumable gives NotPresent, and anything else gives Valid.
            if (bayStatus == (EBayStatus)STALESTATUSSECONDS)
            {
                RollValidity = ERollValidity.Invalid;
                return;
            }
            if (CurrentConsumable == null)
            {
                RollValidity = ERollValidity.NotPresent;
                return;
            }
            RollValidity = ERollValidity.Valid;
        }

        #endregion Public/Internal

        #region Public Methods

        public void Dispose()
        {
            CommunicationProtocol.CheckConnectEvent -= BLECommunications_CheckConnectEvent;
            CommunicationProtocol.PrintStartEvent -= BLECommunications_PrintStartEvent;
            CommunicationProtocol.PrintStatusUpdateEvent -= BLECommunications_PrintStatusUpdateEvent;
            CommunicationProtocol.PrintStopEvent -= BLECommunications_PrintStopEvent;
            CommunicationProtocol.LinkSpeedTooSlowEvent -= BLECommunications_LinkSpeedTooSlowEvent;
        }

        /// <summary>
        /// Without a connectable protocol this returns at once and changes nothing.
        /// </summary>
        public async Task CheckPrinterStatusAsync()
        {
            if (!CommunicationProtocol.CanConnect)
                return;
            CommandProcessorBLE<CommandStatusRollDetection, CommandResultStatusRollDetection> commandProcessor = new CommandProcessorBLE<CommandStatusRollDetection, CommandResultStatusRollDetection>(this.CommunicationProtocol);
            try
            {
                // Assigning the reply runs the StatusResult setter first, so InRange, the
                // consumable, the label count and RollValidity are refreshed before State is
                // decided. A null reply sets InRange to false and then takes the error path below.
                StatusResult = await commandProcessor.ProcessCommandAsync();
                if (StatusResult == null)
                    throw new DYMOPrinterException(PrinterExceptionsLoc.DPEReadFailure + ". StatusResult is null");
                // The error conditions are checked first and win over busy or ready. For example,
                // a ready printer with an open print head becomes Error. Any other print status
                // leaves State unchanged.
                if (StatusResult.ErrorID != 0 || StatusResult.PrintStatus == EPrintStatus.PRINTSTATUS_ERROR || (StatusResult.PrintHeadStatus == EPrintHeadStatus.PH_OPEN || StatusResult.MainBayStatus != EBayStatus.BAYSTATUS_GOOD))
                    State = EPrintState.Error;
                else if (StatusResult.PrintStatus == EPrintStatus.PRINTSTATUS_BUSY)
                    State = EPrintState.Printing;
                else if (StatusResult.PrintStatus == EPrintStatus.PRINTSTATUS_READY)
                    State = EPrintState.Idle;
                _currentPrinterStatus = StatusResult.PrintStatus;
                this.Connected = true;
            }
            catch (DYMOPrinterException ex)
            {
                // Only DYMOPrinterException is caught here; other exceptions reach the caller
                // after the processor is disposed in the finally block.
                DYMOLog.Error(ex);
                this.State = EPrintState.Error;
                this.Errors = new string[] { ex.Message };
                this.Connected = false;
                this.InRange = false;
            }
            finally
            {
                commandProcessor.Dispose();
            }
        }

        protected CommandResultStatusRollDetection StatusResult
        {
            get
            {
                // Null until the first successful status reply; CheckInRangeAsync treats null as
                // "never checked".
                return _status;
            }
            set
            {
                _status = value;
                if (_status != null)
                {
                    UpdateStatusInfo();
                }
                else
                {
                    InRange = false;
                }
            }
        }

        private void UpdateStatusInfo()
        {
            // Every error ID except the two link-failure IDs counts as in range, including other
            // non-zero errors.
            if (StatusResult.ErrorID != CommandResultStatus.EErrorID.CommunicationFailureX && StatusResult.ErrorID != CommandResultStatus.EErrorID.ConnectionFailure)
            {
                InRange = true;
            }
            else
            {
                InRange = false;
            }
            if (!string.IsNullOrEmpty(StatusResult.InsertedSKU))
            {
                // The reported SKU is matched against the label list for the current driver name.
                // An unknown SKU gives a null consumable, but _skuNumber still records it.
                this.CurrentConsumable = LabelInfoFactory.GetLabelInfosForPrinter(DriverName)
                    .FirstOrDefault(a => a.SKU == StatusResult.InsertedSKU);
                _skuNumber = StatusResult.InsertedSKU;
            }
            else
            {
                // An empty SKU clears the consumable but leaves _skuNumber at the last reported
                // value.
                this.CurrentConsumable = null;
            }
            this.LabelsRemaining = StatusResult.RemainingLabelCount;

            // Same stale and Invalid rule as UpdateConsumable, except that here NotPresent comes
            // from an empty bay, not from a null consumable.
            if (StatusResult.MainBayStatus == (EBayStatus)STALESTATUSSECONDS)
                this.RollValidity = ERollValidity.Invalid;
            else if (StatusResult.MainBayStatus == EBayStatus.BAYSTATUS_EMPTY)
                this.RollValidity = ERollValidity.NotPresent;
            else
                this.RollValidity = ERollValidity.Valid;
        }

        #endregion Public Methods

        #region Properties
        protected string DeviceName
        {
            get
            {
                // Both names are read live from the advertisement reader on each access, so
                // MaxLineSize and the SKU lookups follow whatever the reader reports at that
                // moment.
                return CommunicationProtocol.AdvertisementReader.DeviceName;
            }
        }
        protected string DriverName
        {
            get
            {
                return CommunicationProtocol.AdvertisementReader.DriverName;
            }
        }
        #endregion Properties

        #region Methods

        protected virtual void ApplyPrintParameters(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParameters)
        {
            printParameters.PrinterModel = PrinterModel;
            printParameters.MaxLineSize = MaxLineSize;
            // Only the first label decides print quality and label-specific parameters. An empty
            // sequence makes First throw InvalidOperationException.
            ILabel<ILayoutManager> label = labels.First();
            printParameters.PrintQuality = GetPrintQualityForLabel(label);
            PrintParamsHelper.ApplyLabelSpecificParams(printParameters, label.LabelInfo, this);
        }

        public Task Print(ILabel<ILayoutManager> label, PrintParameters printParameters, IResolution resolution)
        {
            ILabel<ILayoutManager>[] labels = { label };
            return Print(labels, printParameters, resolution);
        }

        public Task Print(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParameters, IResolution resolution)
        { 
            // A speed test returns the protocol's speed-test task and skips parameter setup and
            // printing entirely.
            if (printParameters.PerformSpeedTest)
            {
                return CommunicationProtocol.SpeedTestAsync();
            }
            ApplyPrintParameters(labels, printParameters);
            DYMOLog.Info($"Thread({Thread.CurrentThread.ManagedThreadId}): LabelWriterBLECommunication: DriverName {DriverName}");
            // The copies value logged is the larger of the label count and Copies, so three labels
            // with Copies of 1 log as 3. Only this log line uses that value.
            DYMOLog.Info($"Thread({Thread.CurrentThread.ManagedThreadId}): LabelWriterBLECommunication: Print with params {{ Copies = {Math.Max(labels.Count(), printParameters.Copies)}, PrinterModel = {printParameters.PrinterModel}, MaxLineSize = {printParameters.MaxLineSize}, PerformSpeedTest = {printParameters.PerformSpeedTest} }}");
            return CommunicationProtocol.PrintAsync(labels, printParameters, resolution);
        }
        #endregion Methods

        #region IPrint Implementation

        #region Properties

        /// <summary>
        /// Gets the printer state.
        /// </summary>
        public EPrintState State
        {
            get { return _printState; }
            protected set
            {
                // Assigning the same state again raises no event, so repeated status checks with
                // an unchanged result stay silent.
                if (value != _printState)
                {
                    _printState = value;
                    PrintStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Event that is raised when the printer state changes.
        /// </summary>
        public event EventHandler PrintStateChanged;

        #endregion

        #endregion

        #region IPrinterModel implementation
        /// <summary>
        /// Gets the printer model
        /// </summary>
        public virtual EPrinterModel PrinterModel
        {
            get
            {
                return EPrinterModel.LabelWriter;
            }
        }
        #endregion

        #region IPrinterError Implementation

        public event EventHandler<string[]> PrinterErrorsChanged;

        #endregion

        #region IPrinterVersion implementation
        public VersionInfo GetVersionInfo()
        {
            // The version interface is not supported over this transport, so callers must not rely
            // on it here.
            throw new System.NotSupportedException();
        }
        #endregion

        #region IDispose Implementation

        /// <summary>
        /// Gets teh errors that have occurred.
        /// </summary>
        public string[] Errors
        {
            get;
            private set;
        }

        public bool DebugErrorsOnly
        {
            get { throw new System.NotSupportedException(); }
        }
        #endregion

        #region IPrinterCommunication Implementation

        #region IPrinterCommunication Methods

        public Task Activate(bool setQueueFromNewLPS = false)
        {
            try
            {
                // Activation is synchronous and failures are swallowed, so the returned task
                // always completes successfully.
                CommunicationProtocol.Activate();
            }
            catch (TimeoutException)
            {
                // We already handled logging this
            }
            catch(DYMOPrinterException e)
            {
                e.ToString();   
            }
            return Task.CompletedTask;
        }

        public async Task Deactivate()
        {    
            try
            {
                // Cleared before the protocol call, so Connected is false even if deactivation
                // then fails with a caught exception.
                this.Connected = false;
                await CommunicationProtocol.Deactivate();     
            }
            catch (TimeoutException)
            {
                // We already handled logging this
            }
            catch(DYMOPrinterException)
            {
            }
        }

        private void StartTimer()
        {
            // Stopping before starting restarts the interval, so the next tick comes a full five
            // seconds later.
            StatusTimer.Stop();
            StatusTimer.Start();
        }

        private void StopTimer()
        {
            StatusTimer.Stop();
        }


        protected IDYMOTimer StatusTimer
        {
            get
            {
                if (_statusTimer == null)
                {
                    // Created lazily on first access, with the interval and Elapsed handler wired
                    // once, so every later access returns the same configured timer.
                    _statusTimer = ServiceLocator.Instance.CreateTypeFromInterface<IDYMOTimer>();
                    _statusTimer.Interval = TimeSpan.FromMilliseconds(STATUS_INTERVALMS);
                    _statusTimer.Elapsed += StatusTimerElapsed;
                }
                return _statusTimer;
            }
        }

        private async void StatusTimerElapsed(object sender, EventArgs e)
        {
            try
            {
                // Stopped while the check runs so ticks cannot overlap; the finally block restarts
                // it even after an exception, which is only logged, since an async void handler
                // has no caller to catch it.
                StatusTimer.Stop();
                await CheckPrinterStatusAsync();
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
            }
            finally
            {
                StatusTimer.Start();
            }
        }

        #endregion

        #endregion

        #region IConsumableDetection Implementation

        #region IConsumableDetection Properties

        public ILabelInfo<IPaperInfo> CurrentConsumable
        {
            get
            {
                return _currentConsumable;
            }
            protected set
            {
                ILabelInfo<IPaperInfo> oldConsumable = null;
                if (_currentConsumable != null)
                {
                    // The previous consumable is cloned before it is replaced, so handlers receive
                    // an old value that later changes to the current object cannot alter.
                    oldConsumable = (ILabelInfo<IPaperInfo>)_currentConsumable.Clone();
                }
                // With no current consumable the event always fires, even when null is assigned
                // again. Handlers can therefore see both the old and new values as null.
                if (_currentConsumable == null || !_currentConsumable.Equals(value))
                {
                    _currentConsumable = value;
                    // The new value is passed first and the clone of the old value second.
                    ConsumableChanged?.Invoke(_currentConsumable, oldConsumable, "");
                }
            }
        }

        public event ConsumableChangedDelegate ConsumableChanged;

        private float GetLabelSize(ILabelInfo<IPaperInfo> labelInfo)
        {
            IDieCutPaperInfo dieCutInfo = labelInfo.PaperInfo as IDieCutPaperInfo;
            if (dieCutInfo == null)
                return 0.0f;            
            return dieCutInfo.Width * dieCutInfo.Length;
        }

        public event EventHandler RollStatusChanged;

        public bool IsUnknownLabelInserted { get { throw new System.NotSupportedException(); } }

        public event EventHandler<string> CustomConsumableDetected;

        #endregion

        #endregion

        #region ILabelWriterCommunication implementation

        #region ILabelWriterCommunication Properties

        /// <summary>
        /// Set by status replies and advertisement updates, starting from the constructor's
        /// default.
        /// </summary>
        public int LabelsRemaining
        { get; protected set; }

        #endregion

        #endregion

        #region IRollStatus Implementation

        public ERollValidity RollValidity { get; private set; }

        #endregion

        #region ILabelWriterRollRecognitionCommunication Implementation
        public bool IsLabelInfoUpdated { get; private set; }

        public EBayStatus MediaStatus { get; private set; }

        #endregion

        #region IPrinterConnected implementation

        #region IPrinterConnected Properties

        /// <summary>
        /// Set to true after a successful status reply and to false on a failed check or
        /// Deactivate. Handlers receive the new value.
        /// </summary>
        public bool Connected
        {
            get { return _connected; }
            protected set
            {
                if (value != _connected)
                {
                    _connected = value;
                    if (ConnectionChanged != null)
                    {
                        ConnectionChanged(this, _connected);
                    }
                }
            }
        }

        public event EventHandler<bool> ConnectionChanged;

        #endregion

        #endregion

        #region IBLEInRange implementation

        #region IBLEInRange Properties

        public event EventHandler InRangeChanged;

        public bool InRange
        {
            get { return _inRange; }
            // This setter is public, unlike State and Connected, so outside code can change
            // InRange and raise the event too.
            set
            {
                if (value != _inRange)
                {
                   _inRange = value;
                    InRangeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public async Task CheckInRangeAsync()
        {
            // With no status reply yet, a real connect check always runs.
            if (StatusResult != null)
            {
                if (State != EPrintState.Error)
                {
                    // A reply more than STALESTATUSSECONDS old triggers a real check. Its result
                    // comes back through the protocol's CheckConnectEvent, which the handler below
                    // forwards. For example, an 11-second-old reply is checked, and an
                    // 8-second-old one is not.
                    if ((DateTime.Now - StatusResult.StatusTime).TotalSeconds > STALESTATUSSECONDS)
                    {
                        await this.CommunicationProtocol.CheckConnectAsync();
                    }
                    else
                    {
                        // A fresh reply with no error is trusted. A success context is raised on
                        // this object's own event without contacting the printer.
                        IBLECommunicationContext heuristicContext = CommunicationProtocol.CreateContext("Check Connect");
                        heuristicContext.Result = true;
                        this.CheckConnectEvent?.Invoke(this, heuristicContext);
                    }
                }
                else
                {
                    // In the Error state the check reports failure directly and does not try to
                    // reconnect.
                    IBLECommunicationContext errorContext = CommunicationProtocol.CreateContext("Check Connect");
                    errorContext.Result = false;
                    this.CheckConnectEvent?.Invoke(this, errorContext);
                }
            }
            else
            {
                await CommunicationProtocol.CheckConnectAsync();
            }
        }

        public int RSSI
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region IBLECommunication implementation

        #region IBLECommunication Properties

        /// <summary>
        /// Public setter: replacing the protocol does not move the constructor's event
        /// subscriptions. Dispose then unsubscribes from the new object, and events from the old
        /// one fail the sender check.
        /// </summary>
        public IBLECommunicationsProtocol CommunicationProtocol { get; set; }

        public event EventHandler<IBLECommunicationContext> CheckConnectEvent;
        public event EventHandler<IBLECommunicationContext> PrintStartEvent;
        public event EventHandler<IBLECommunicationContext> PrintStatusUpdateEvent;
        public event EventHandler<IBLECommunicationContext> PrintStopEvent;
        public event EventHandler<IBLECommunicationContext> LinkSpeedTooSlowEvent;

        public TaskCompletionSource<bool> ContinuePrinting
        {
            get
            {
                // Forwards the protocol's completion source, so completing it here acts on the
                // protocol's own instance.
                return CommunicationProtocol.ContinuePrinting;
            }
        }

        public string SkuNumber => _skuNumber;

        #endregion

        #region IBLECommunications Event Handlers

        private void BLECommunications_CheckConnectEvent(object sender, IBLECommunicationContext e)
        {
            // This needs to match the comms object (the track communication - left or right)
            if (CommunicationProtocol != sender)
                return;
            // Pass along the event to whoever has subscribed to "me"
            this.CheckConnectEvent?.Invoke(this, e);
        }

        private void BLECommunications_PrintStartEvent(object sender, IBLECommunicationContext e)
        {
            // This needs to match the comms object (the track communication - left or right)
            if (CommunicationProtocol != sender)
                return;
            // Pass along the event to whoever has subscribed to "me"
            this.PrintStartEvent?.Invoke(this, e);
        }

        private void BLECommunications_PrintStatusUpdateEvent(object sender, IBLECommunicationContext e)
        {
            // This needs to match the comms object (the track communication - left or right)
            if (CommunicationProtocol != sender)
                return;
            // Pass along the event to whoever has subscribed to "me"
            this.PrintStatusUpdateEvent?.Invoke(this, e);
        }

        private void BLECommunications_PrintStopEvent(object sender, IBLECommunicationContext e)
        {
            // This needs to match the comms object (the track communication - left or right)
            if (CommunicationProtocol != sender)
                return;
            // Pass along the event to whoever has subscribed to "me"
            this.PrintStopEvent?.Invoke(this, e);
        }

        private void BLECommunications_LinkSpeedTooSlowEvent(object sender, IBLECommunicationContext e)
        {
            // This needs to match the comms object (the track communication - left or right)
            if (CommunicationProtocol != sender)
                return; 
            // Pass along the event to whoever has subscribed to "me"
            this.LinkSpeedTooSlowEvent?.Invoke(this, e);
        }
        #endregion

        public virtual void UpdateAdvertisementData()
        {
            if (!CommunicationProtocol.CanConnect)
                return;
            // The advertised SKU is looked up in the current driver's label list. If nothing
            // matches, the consumable becomes null and UpdateConsumable sets NotPresent, unless
            // the media status is the stale value.
            UpdateConsumable(LabelInfoFactory.GetLabelInfosForPrinter(DriverName)
                    .FirstOrDefault(a => a.SKU == CommunicationProtocol.AdvertisementReader.LabelSKU), 
                CommunicationProtocol.AdvertisementReader.NumLabelsAvailable,
                CommunicationProtocol.AdvertisementReader.MediaStatus, 
                CommunicationProtocol.AdvertisementReader.LabelInfoUpdated);
            // Signal strength is refreshed only when the protocol can connect, because of the
            // early return above.
            RSSI = CommunicationProtocol.AdvertisementReader.DeviceRSSI;
        }

        public void AbortPrint()
        {
            // Forwarded as is; the State property is not updated here.
            CommunicationProtocol.AbortPrint();
        }
        #endregion
    }


}
