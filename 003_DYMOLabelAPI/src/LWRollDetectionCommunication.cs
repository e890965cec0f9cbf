/*
 * Talks to roll-detecting label printers over Bluetooth LE, wraps a communication object in a
 * printer model, and picks communication classes by driver name. LWRollDetectionCommunication
 * polls a status command every five seconds under a shared lock. Each status it receives updates
 * the connection, range, print state, current consumable, remaining-label count and roll validity,
 * and each of these raises its event when it changes. The twin subclass takes the right roll's
 * advertised data when that roll is selected. Printer clones and numbers labels, records analytics
 * and hands them to the communication's IPrint implementation. PrinterCommunicationFactory maps
 * exact driver names to classes and throws NotSupportedException for any other name.
 */
using DYMO.CrossPlatform.Common.Attributes;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.CommonClasses;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Printers;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Holds the state of one BLE printer that reports its roll. It fills that state from two
    /// sources: the advertisement record, read when DeviceHandle is set, and the polled status
    /// command, whose result is applied through the StatusResult setter.
    /// </summary>
    class LWRollDetectionCommunication : IPrint, ILabelWriterCommunication, IPrinterVersion, IPrinterError, IPrinterCommunication, IDisposable, IPrinterConnected, ILabelWriterRollRecognitionCommunication, IRollStatus, IConsumableDetection, IBLEInRange
    {
        #region Fields
        /// <summary>
        /// Latest status result, or null before the first answer or after a failed command;
        /// CheckInRange and Error read it to decide their answers.
        /// </summary>
        CommandResultStatusRollDetection _status;
        /// <summary>
        /// Static, so every instance in the process enters and exits the same lock object.
        /// </summary>
        private static IDYMOBLELock _dymoLock = null;
        protected EPrintState _printState = EPrintState.Idle;
        /// <summary>
        /// Gap between status checks. The timer is stopped while a check runs, so it is counted
        /// from the end of one check to the start of the next.
        /// </summary>
        const int STATUS_INTERVALMS = 5000;
        private IDYMOTimer _statusTimer = null;
        /// <summary>
        /// True while polling is wanted; the elapsed handler restarts the timer only when this is
        /// still set after a check.
        /// </summary>
        private bool _polling = false;
        private ILabelInfo<IPaperInfo> _currentConsumable;

        #endregion // Fields

        #region Constructors
        internal LWRollDetectionCommunication(string deviceName, string driverName, IBLECommunicationsProtocol commsProtocol)
        {
            CommunicationProtocol = commsProtocol;
            DriverName = driverName;
            DeviceName = deviceName;
            // Starting count only; the first advertisement record or status result replaces it.
            this.LabelsRemaining = 186;
        }
        #endregion // Constructors

        #region Command-Sending

        /// <summary>
        /// Sends one status command and maps its answer onto State, Connected and InRange. Returns
        /// false when there is no device handle, when the lock cannot be entered, or when a printer
        /// exception is caught; a null answer still returns true but marks the printer as errored
        /// and disconnected.
        /// </summary>
        protected async Task<bool> CheckPrinterStatus()
        {
            // if we don't have a handle, abort
            if (this.DeviceHandle == null)
            {
                return false;
            }

            bool successful = true;

            // here's the command
            var cmdStatus = new CommandProcessorBLE<CommandStatusRollDetection, CommandResultStatusRollDetection>(this.CommunicationProtocol);

            try
            {
                // Status commands share the BLE link with other traffic, so the command is only
                // sent while the lock is held in the status state.
                if (!this.DYMOLock.Enter(ELockState.BLEStatus))
                {
                    successful = false;
                    return successful;
                }

                // Assigning StatusResult runs UseStatusInfo at once, so range, consumable and roll
                // validity are updated before the print state below is worked out.
                this.StatusResult = await cmdStatus.ProcessCommand();

                if (this.StatusResult == null)
                {
                    this.State = EPrintState.Error;
                    this.Connected = false;
                    this.InRange = false;
                }
                else
                {
                    // Any one of these four checks forces Error. For example, MediaPresentEmpty in
                    // the main bay gives Error even while PrintStatus reports Printing. If
                    // PrintStatus is neither Printing nor Idle, State keeps its previous value.
                    if (this.StatusResult.ErrorID != CommandResultStatus.EErrorID.NotApplicable ||
                            this.StatusResult.PrintStatus == CommandResultStatus.EPrintStatus.Error ||
                            this.StatusResult.PrintHeadStatus == CommandResultStatus.EPrintHeadStatus.Overheated ||
                            this.StatusResult.MainBayStatus != CommandResultStatus.EMainBayStatus.MediaPresentOk)
                    {
                        this.State = EPrintState.Error;
                    }
                    else if (this.StatusResult.PrintStatus == CommandResultStatus.EPrintStatus.Printing)
                    {
                        this.State = EPrintState.Printing;
                    }
                    else if (this.StatusResult.PrintStatus == CommandResultStatus.EPrintStatus.Idle)
                    {
                        this.State = EPrintState.Idle;
                    }

                    // Any non-null answer counts as connected, even one that set State to Error.
                    this.Connected = true;

                }
            }
            catch (DYMOPrinterException dpe)
            {
                // A failed command is logged and treated as lost contact, with the printer out of
                // range and disconnected, rather than rethrown to the caller.
                DYMOLog.Error(dpe);
                this.State = EPrintState.Error;
                this.Connected = false;
                this.InRange = false;
                successful = false;
            }
            finally
            {
                this.DYMOLock.Exit(ELockState.BLEStatus);
            }

            return successful;
        }
        #endregion // Command-Sending

        #region Properties

        /// <summary>
        /// Setting a non-null status spreads its values to the other properties. Setting null only
        /// clears InRange and leaves the consumable and the remaining count as they were.
        /// </summary>
        protected CommandResultStatusRollDetection StatusResult
        {
            get { return _status; }
            set
            {
                _status = value;
                if (_status != null)
                {
                    this.UseStatusInfo();
                }
                else
                {
                    this.InRange = false;
                }
            }
        }

        /// <summary>
        /// Copies one status answer into the roll-related properties. The events are raised after
        /// every property has been set, so handlers read a consistent state.
        /// </summary>
        void UseStatusInfo()
        {
            // Captured before RollValidity changes so that a move into Invalid can be told apart
            // from a roll that was already invalid.
            ERollValidity lastRollValidity = this.RollValidity;
            // need a way to determine signal strength is out of range
            if (this.StatusResult.ErrorID == CommandResultStatus.EErrorID.CommunicationFailureX ||
                    this.StatusResult.ErrorID == CommandResultStatus.EErrorID.ConnectionFailure)
            {
                this.InRange = false;
            }
            else
            {
                this.InRange = true; // hard to know for sure
            }

            //This will replace the need to read advertisement over bluetooth
            if (!string.IsNullOrEmpty(this.StatusResult.InsertedSKU))
            {
                // Looks the SKU up among the label infos for this driver. A SKU with no match sets
                // the consumable to null, the same as an empty SKU does.
                this.CurrentConsumable = LabelInfoFactory.GetLabelInfosForPrinter(this.DriverName).FirstOrDefault(a => a.SKU == this.StatusResult.InsertedSKU);
            }
            else
            {
                this.CurrentConsumable = null;
            }

            this.LabelsRemaining = this.StatusResult.RemainingLabelCount;

            // Only a counterfeit bay maps to Invalid and only an empty bay maps to NotPresent;
            // every other bay status, including errors, counts as Valid.
            if (this.StatusResult.MainBayStatus == CommandResultStatus.EMainBayStatus.MediaPresentCounterfeit)
            {
                this.RollValidity = ERollValidity.Invalid;
            }
            else if (this.StatusResult.MainBayStatus == CommandResultStatus.EMainBayStatus.MediaPresentEmpty)
            {
                this.RollValidity = ERollValidity.NotPresent;
            }
            else
            {
                this.RollValidity = ERollValidity.Valid;
            }

            // Each status tells subscribers of the roll; an unknown roll is told only when the
            // roll first turns invalid, as the other roll-detecting printers do.
            RollStatusChanged?.Invoke(this, null);
            if (this.RollValidity == ERollValidity.Invalid && lastRollValidity != ERollValidity.Invalid)
                UnknownLabelInserted?.Invoke(this, EventArgs.Empty);
        }
        #endregion // Properties

        #region IPrinterCommunication
        protected IBLECommunicationsProtocol CommunicationProtocol { get; set; }
        protected string DriverName { get; set; }
        protected string DeviceName { get; set; }

        /// <summary>Gets the BLE lock object. If none has been inited, one will be created.</summary>
        /// <returns>The BLE lock object.</returns>
        public IDYMOBLELock DYMOLock
        {
            get
            {
                // _dymoLock might be null for tests that use the communications b/c the client app initializes this,
                // but if the app waited not to initialize, we do that here
                if (_dymoLock == null)
                {
                    _dymoLock = ServiceLocator.Instance.CreateTypeFromInterface<IDYMOBLELock>();
                }
                return _dymoLock;
            }
        }
        #endregion

        #region Implementation of IPrinterCommunication
        /// <summary>
        /// Raises PrintStateChanged only when the value actually changes, so a repeated Idle or
        /// Error sets off no event.
        /// </summary>
        public EPrintState State
        {
            get { return _printState; }
            protected set
            {
                if (value != _printState)
                {
                    _printState = value;
                    if (this.PrintStateChanged != null)
                    {
                        this.PrintStateChanged(this, new EventArgs());
                    }
                }
            }
        }
        public event EventHandler PrintStateChanged;
        public event EventHandler<string> PrinterErrorChanged;
        #endregion

        #region Implementation of IPrinter
        /// <summary>
        /// Runs one status check and then starts polling. When there is no device handle the check
        /// returns false, but the timer is still started. A timeout from the first check skips
        /// StartTimer and is swallowed.
        /// </summary>
        public async Task Activate(bool setQueueFromNewLPS = false)
        {
            try
            {
                await CheckPrinterStatus();
                // take care of status timer
                this.StartTimer();
            }
            catch (TimeoutException)
            {
            }
            catch (DYMOPrinterException)
            {
            }
        }

        /// <summary>
        /// Marks the printer disconnected and stops polling before closing the protocol. The
        /// protocol is closed only when a device handle has been set, and timeout and printer
        /// exceptions from Close are swallowed.
        /// </summary>
        public Task Deactivate()
        {
            this.Connected = false;
            this.StopTimer();

            try
            {
                if (this.DeviceHandle != null)
                    this.CommunicationProtocol.Close();
            }
            catch (TimeoutException)
            {
            }
            catch (DYMOPrinterException)
            {
            }
            return Task.CompletedTask;
        }
        #endregion Implementation of IPrinter

        #region timing / status check
        /// <summary>
        /// Stopping first turns a second Activate into a restart, so the timer is never started
        /// twice.
        /// </summary>
        void StartTimer()
        {
            this.StatusTimer.Stop();
            _polling = true;
            this.StatusTimer.Start();
        }

        /// <summary>
        /// _polling is cleared before stopping, so a check already running will not start the timer
        /// again in its finally block.
        /// </summary>
        void StopTimer()
        {
            _polling = false;
            this.StatusTimer.Stop();
        }

        /// <summary>
        /// Created on first use through the service locator. The interval and the elapsed handler
        /// are attached only then, so the handler is never subscribed twice.
        /// </summary>
        protected IDYMOTimer StatusTimer
        {
            get
            {
                if (_statusTimer == null)
                {
                    _statusTimer = ServiceLocator.Instance.CreateTypeFromInterface<IDYMOTimer>();
                    _statusTimer.Interval = TimeSpan.FromMilliseconds(STATUS_INTERVALMS);
                    _statusTimer.Elapsed += new EventHandler(this.StatusTimerElapsed);
                }
                return _statusTimer;
            }
        }
        /// <summary>
        /// The handler is async void, so every exception is caught and logged here; one escaping
        /// would not reach any caller.
        /// </summary>
        private async void StatusTimerElapsed(object sender, EventArgs e)
        {
            try
            {
                // Stopping during the check keeps a slow BLE answer from overlapping the next
                // tick.
                _statusTimer.Stop();
                // actually check
                await this.CheckPrinterStatus();
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
            }
            finally
            {
                // set our next timer
                if (_polling)
                    _statusTimer.Start();
            }
        }

        #endregion // periodic status check

        #region IPrint
        public Task Print(ILabel<ILayoutManager> label, PrintParameters printParams, IResolution resolution)
        {
            return Print(new List<ILabel<ILayoutManager>>() { label }, printParams, resolution);
        }

        /// <summary>Sends the labels as one raster print job over the BLE print channel.</summary>
        public async Task Print(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParams, IResolution resolution)
        {
            // Renders all labels into one LabelWriter byte buffer at the given resolution, then
            // writes the whole buffer on the print-job channel.
            byte[] data = await new PRNConverterHelpers().GetPrintData(labels, EPrinterModel.LabelWriter, printParams, resolution);
            await this.CommunicationProtocol.Write(data, data.Length, EChannels.PrintJob);
        }
        #endregion

        #region IPrinterVersion / IPrinterError
        public VersionInfo GetVersionInfo()
        {
            // Blocks until the version command completes and returns null when the command gives
            // no result.
            return new CommandProcessorBLE<CommandVersion, CommandResultVersion>(this.CommunicationProtocol).ProcessCommand().Result?.AsVersionInfo();
        }

        /// <summary>
        /// Before any status has arrived this returns "unknown"; after that it returns the display
        /// name of the last error ID.
        /// </summary>
        public string Error => StatusResult != null ? DisplayAttributeHelper.GetDisplayName(StatusResult.ErrorID) : "unknown";

        /// <summary>
        /// True only when a status exists and its error ID is one of the two debug values.
        /// </summary>
        public bool IsDebugError => StatusResult != null && (StatusResult.ErrorID == CommandResultStatus.EErrorID.DebugError0 || StatusResult.ErrorID == CommandResultStatus.EErrorID.DebugError1);
        #endregion

        #region ILabelWriterCommunication
        public ILabelInfo<IPaperInfo> CurrentConsumable
        {
            get
            {
                return this._currentConsumable;
            }
            protected set
            {
                // The previous consumable is cloned before being replaced, so handlers get it as
                // it was.
                ILabelInfo<IPaperInfo> prevBadge = null;
                if (this._currentConsumable != null)
                {
                    prevBadge = (ILabelInfo<IPaperInfo>)_currentConsumable.Clone();
                }

                // The event fires when the new value differs, and also whenever the stored value
                // is null, even if the new value is null too. It passes the new consumable, the
                // previous clone and the new SKU, which is null when no consumable is set.
                if ((this._currentConsumable == null) || (!this._currentConsumable.Equals(value)))
                {
                    this._currentConsumable = value;
                    if (this.ConsumableChanged != null)
                    {
                        this.ConsumableChanged(this._currentConsumable, prevBadge, this._currentConsumable?.SKU);
                    }
                }

            }
        }

        /// <summary>
        /// Returns width times length for die-cut paper, so a 2 by 3 label gives 6; any other paper
        /// type gives 0.
        /// </summary>
        private float GetLabelSize(ILabelInfo<IPaperInfo> labelInfo)
        {
            IDieCutPaperInfo die = labelInfo.PaperInfo as IDieCutPaperInfo;
            if (die == null)
                return 0.0f;
            else
            {
                return die.Width * die.Length;
            }
        }

        public event ConsumableChangedDelegate ConsumableChanged;

        #endregion

        #region ILabelWriterRollRecognitionCommunication
        public event EventHandler RollStatusChanged;
        public event EventHandler UnknownLabelInserted;
        /// <summary>
        /// Set from the advertisement record and then from each status answer, so the most recent
        /// of the two wins.
        /// </summary>
        public int LabelsRemaining { get; protected set; }
        public ERollValidity RollValidity { get; private set; }
        #endregion // ILabelWriterRollRecognitionCommunication

        #region IPrinterConnected
        /// <summary>
        /// Starts false and is set true only by a successful status check.
        /// </summary>
        private bool _connected = false;
        public bool Connected
        {
            get
            {
                return this._connected;
            }

            protected set
            {
                if (value != this._connected)
                {
                    this._connected = value;
                    if (ConnectionChanged != null)
                    {
                        this.ConnectionChanged(this, this._connected);
                    }
                }
            }
        }
        public event EventHandler<bool> ConnectionChanged;

        #endregion

        public void Dispose()
        {
        }

        public event EventHandler InRangeChanged;

        #region IBLEInRange Stuff
        object _deviceHandle;
        /// <summary>
        /// Setting a handle reads the advertisement record at once, so the consumable and count are
        /// filled before the first status check. Setting null stores it but leaves the consumable
        /// and count as they were.
        /// </summary>
        public object DeviceHandle
        {
            get { return _deviceHandle; }
            set
            {
                _deviceHandle = value;
                this.ReadAdvertisementRecord();
            }
        }

        IBLEAdvertisementReader _advertisementReader = null;
        protected IBLEAdvertisementReader AdvertisementReader
        {
            get
            {
                if (_advertisementReader == null)
                {
                    _advertisementReader = ServiceLocator.Instance.CreateTypeFromInterface<IBLEAdvertisementReader>();
                }
                return _advertisementReader;
            }
        }
        /// <summary>
        /// Does nothing without a handle. Otherwise it points the reader at the device and takes
        /// the main roll's label info and label count from it.
        /// </summary>
        protected virtual void ReadAdvertisementRecord()
        {
            if (this.DeviceHandle != null)
            {
                this.AdvertisementReader.DeviceHandle = this.DeviceHandle;
                this.CurrentConsumable = AdvertisementReader.LabelInfo;
                this.LabelsRemaining = AdvertisementReader.NumLabelsAvailable;
            }
        }

        bool _inRange = false; // lets force user to activate the printer
        /// <summary>
        /// The setter is public and raises InRangeChanged only when the value changes.
        /// </summary>
        public bool InRange
        {
            get
            {
                return _inRange;
            }
            set
            {
                if (value != _inRange)
                {
                    _inRange = value;
                    if (InRangeChanged != null)
                    {
                        InRangeChanged(this, new EventArgs());
                    }
                }
            }
        }

        const int STALESTATUSSECONDS = 10;

        /// <summary>
        /// Reuses the cached InRange unless there is no status yet, or the last status is more than
        /// STALESTATUSSECONDS old while the printer is not in Error. In those cases it probes the
        /// link and blocks on the result. For example, a status taken 11 seconds ago triggers a
        /// probe, one taken 9 seconds ago does not, and an errored printer is never re-probed.
        /// </summary>
        public bool CheckInRange()
        {
            if (this.StatusResult == null)
            {
                this.InRange = CommunicationProtocol.CheckCanOpen().Result;
            }
            else if ((this.State != EPrintState.Error) &&
                    ((DateTime.Now - this.StatusResult.StatusTime).TotalSeconds > STALESTATUSSECONDS))
            {
                this.InRange = CommunicationProtocol.CheckCanOpen().Result;
            }
            return this.InRange;
        }

        public int RSSI { get; set; }

        #endregion
    }

    /// <summary>
    /// Two-roll variant: it reads the right roll's advertised data in place of the main roll's when
    /// the right roll is selected.
    /// </summary>
    internal class LWTwinRollDetectionCommunication : LWRollDetectionCommunication, IRollSelection
    {
        internal LWTwinRollDetectionCommunication(String deviceName, String driverName, IBLECommunicationsProtocol commsProtocol)
            : base(deviceName, driverName, commsProtocol)
        {
        }

        #region IRollSelection
        public ERollSelection RollSelection { get; set; }

        /// <summary>
        /// Only stores the choice; the advertised data for that roll is read the next time the
        /// advertisement record is read, which happens when DeviceHandle is set.
        /// </summary>
        public void SetRollSelection(ERollSelection roll)
        {
            this.RollSelection = roll;
        }

        /// <summary>
        /// The base call runs first, so for the right roll its main-roll values are overwritten and
        /// the right roll's values are what stay.
        /// </summary>
        protected override void ReadAdvertisementRecord()
        {
            base.ReadAdvertisementRecord();
            if (this.RollSelection == ERollSelection.Right)
            {
                this.CurrentConsumable = AdvertisementReader.RightLabelInfo;
                this.LabelsRemaining = AdvertisementReader.RightNumLabelsAvailable;
            }
        }
        #endregion IRollSelection
    }

    /// <summary>Instances of this class represent a printer in
    /// the system.</summary>
    class Printer : IPrinter, IDisposable, IComparable
    {
        /// <summary>
        /// Built once from the DPI passed to the constructor; Resolution and SupportedResolutions
        /// both return it.
        /// </summary>
        private Resolution _resolution;

        #region Fields
        private string _deviceName = "";
        private string _driverName = "";

        #endregion Fields

        #region Constructors
        /// <summary>Initializes a new instance of the <see cref="DYMO.LabelAPI.Printer"/> class.</summary>
        /// <param name="deviceName">The device's name.</param>
        /// <param name="driverName">The driver name.</param>
        /// <param name="printerComm">Handles the communication with this printer.</param>
        public Printer(String deviceName, String driverName, IPrinterCommunication printerComm, int printerDPI)
        {
            _deviceName = deviceName;
            _driverName = driverName;
            _resolution = new Resolution(printerDPI);
            this.PrinterCommunication = printerComm;
        }
        #endregion Constructors

        #region Methods
        /// <summary>Tells the printer to put it in "on" state from where it can be told to print.
        /// Before this is called the printer state is "off" - nothing is sent to the printer.</summary>
        public void ActivateCurrentPrinter(bool setQueueFromNewLPS = false)
        {
            // The communication object is copied into a local, so the null check and the calls
            // below use the same instance.
            IPrinterCommunication pc = this.PrinterCommunication;
            if (pc != null)
            {
                // Holds a lock on the communication object around the Activate call; a printer
                // exception thrown by that call is swallowed.
                try
                {
                    // the lock is really only out of necessity of LPS
                    lock (pc)
                    {
                        pc.Activate(setQueueFromNewLPS);
                    }
                }
                catch (DYMOPrinterException)
                {
                }

            }
        }

        /// <summary>Tells the printer to put it in "off" state where it is not using any
        /// of the printer's resources.</summary>
        public void DeactivateCurrentPrinter()
        {
            IPrinterCommunication pc = this.PrinterCommunication;
            if (pc != null)
            {
                try
                {
                    pc.Deactivate();
                }
                catch (DYMOPrinterException)
                {
                }
            }

        }

        /// <summary>Gets whether the printer has an automatic cutter.</summary>
        public bool IsAutoCutterSupported()
        {
            bool mySupportsCutter = false;
            // Matches exact, case-sensitive driver names; only these three return true.
            switch (this.DriverName)
            {
                case "DYMO MobileLabeler":
                case "DYMO LabelWriter 450 DUO Tape":
                case "DYMO LabelManager 420P":
                    mySupportsCutter = true;
                    break;
                default:
                    break;
            }

            return mySupportsCutter;
        }
        #endregion Methods

        #region IDisposable Stuff
        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        public void Dispose()
        {
            // Only the communication object is disposed; the printer holds nothing else to
            // release.
            if (this.PrinterCommunication != null)
                this.PrinterCommunication.Dispose();
        }

        #endregion IDisposable Stuff

        #region IPrinter

        #region Print

        public Task Print(ILabel<ILayoutManager> label, PrintParameters printParams)
        {
            List<ILabel<ILayoutManager>> labels = new List<ILabel<ILayoutManager>>() { label };
            return Print(labels, printParams);
        }

        /// <summary>
        /// Prints only when the communication object implements IPrint; otherwise the call
        /// completes without printing or sending analytics.
        /// </summary>
        public async Task Print(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParams)
        {
            //Create clone for every label in label chain
            if (this.PrinterCommunication is IPrint)
            {
                // Analytics are recorded from the labels as the caller passed them, before cloning
                // or counter updates.
                SendAnalytics(labels, printParams);

                IPrint printer = this.PrinterCommunication as IPrint;
                List<ILabel<ILayoutManager>> labelCollection = new List<ILabel<ILayoutManager>>();
                int labelCount = 0;

                foreach (ILabel<ILayoutManager> currentLabel in labels)
                {
                    // Works on a clone with black-and-white label info, and the counters below are
                    // written into the clone.
                    ILabel<ILayoutManager> cloneLabel = currentLabel.Clone() as ILabel<ILayoutManager>;
                    cloneLabel.LabelInfo = ColorUtility.GetBWEquivalentForPrinting(cloneLabel.LabelInfo);

                    foreach (CounterObject c in
                            cloneLabel.LayoutManager.LabelObjects.Where(w => w is ICounterObject))
                    {
                        // Each counter shows its label's zero-based position times its increment.
                        // With increment 2, three labels show 0, 2 and 4.
                        c.Update(String.Format("{0}", labelCount * c.Increment));
                    }
                    labelCount++;

                    labelCollection.Add(cloneLabel);
                }

                // After the loop labelCount equals the number of labels, so the label for update
                // gets the next value in the run: 3 labels with increment 2 give 6.
                if (printParams.LabelForUpdate != null)
                {
                    foreach (CounterObject c in
                            printParams.LabelForUpdate.LayoutManager.LabelObjects.Where(w => w is ICounterObject))
                    {
                        c.Update(String.Format("{0}", labelCount * c.Increment));
                    }
                }

                // Printer exceptions are logged and then rethrown, so the caller still sees the
                // failure.
                try
                {
                    await printer.Print(labelCollection, printParams, this.Resolution);
                }
                catch (DYMOPrinterException e)
                {
                    DYMOLog.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Fills the analytics record and sends it only when SendData is set. With analytics on,
        /// labels must hold at least one label, because First throws on an empty sequence.
        /// </summary>
        private void SendAnalytics(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParams)
        {
            if (!printParams.PrintAnalytics.SendData) 
                return;

            // More than one label marks the job as a batch; with one label the PrintAction already
            // set is kept.
            if (labels.Count() > 1)
            {
                printParams.PrintAnalytics.PrintAction = EPrintAction.Batch;
            }

            // Every object count is taken from the first label only, whatever the other labels
            // contain.
            printParams.PrintAnalytics.NumberAddressObjects = labels.First().LayoutManager.LabelObjects.Count(a => a is IAddressObject);
            printParams.PrintAnalytics.NumberBarcodeObjects = labels.First().LayoutManager.LabelObjects.Count(a => a is IBarcodeObject);
            printParams.PrintAnalytics.NumberCounterObjects = labels.First().LayoutManager.LabelObjects.Count(a => a is ICounterObject);
            printParams.PrintAnalytics.NumberDateTimeObjects = labels.First().LayoutManager.LabelObjects.Count(a => a is IDateTimeObject);
            printParams.PrintAnalytics.NumberImageObjects = labels.First().LayoutManager.LabelObjects.Count(a => a is IImageObject);
            printParams.PrintAnalytics.NumberLineObjects = labels.First().LayoutManager.LabelObjects.Count(a => a is ILineObject);
            printParams.PrintAnalytics.NumberQRCodeObjects = labels.First().LayoutManager.LabelObjects.Count(a => a is IQRCodeObject);
            printParams.PrintAnalytics.NumberShapeObjects = labels.First().LayoutManager.LabelObjects.Count(a => a is IShapeObject);
            // Address and date-time counts are subtracted from the text count. For example, 5 text
            // objects with 1 address and 1 date-time give 3.
            printParams.PrintAnalytics.NumberTextObjects = labels.First().LayoutManager.LabelObjects.Count(a => a is ITextObject) - printParams.PrintAnalytics.NumberAddressObjects - printParams.PrintAnalytics.NumberDateTimeObjects;

            AnalyticsHelper helper = new DYMO.CrossPlatform.Common.Helpers.AnalyticsHelper();
            helper.TrackPrintEvent(printParams.PrintAnalytics);
        }

        #endregion Print

        #region Properties

        /// <summary>Gets this printer's driver name.</summary>
        public string DriverName
        {
            get { return _driverName; }
        }

        /// <summary>Gets this printer's printing technology, e.g., LabelWriter or LabelManager.</summary>
        public EPrinterFamily PrinterFamily
        {
            get
            {
                // Any driver name containing "labelwriter" in any case is a LabelWriter; every
                // other name, including an empty one, falls to LabelManager.
                return (this.DriverName.ToLower().Contains("labelwriter")) ? EPrinterFamily.LabelWriter : EPrinterFamily.LabelManager;
            }
        }

        /// <summary>Gets this printer's device name.</summary>
        public string Name
        {
            get { return _deviceName; }
        }

        public float MinimumLabelLength
        {
            get
            {
                // Chosen by exact driver name, and every unlisted driver gets the last value.
                if (this.DriverName == "DYMO MobileLabeler")
                {
                    return (float)1.71;
                }
                else if (this.DriverName == "DYMO LabelManager PnP")
                {
                    return (float)1.2;
                }
                else
                {
                    return (float)1.57;
                }
            }
        }

        /// <summary>Gets this printer's communication object.</summary>
        public IPrinterCommunication PrinterCommunication { get; private set; }

        /// <summary>Gets the Resolution object.</summary>
        public IResolution Resolution
        {
            get
            {
                return _resolution;
            }
        }

        /// <summary>
        /// Returns a new one-element array on each read, holding the single fixed resolution.
        /// </summary>
        public IEnumerable<IResolution> SupportedResolutions => new[] { Resolution };

        public bool Active { get; set; }

        public int CompareTo(object obj)
        {
            // Orders printers by name using an ordinal comparison. A non-IPrinter argument
            // compares against null, which sorts before any non-null name.
            return string.Compare(Name, (obj as IPrinter)?.Name, StringComparison.Ordinal);
        }

        #endregion Properties

        #endregion
    }

    static class PrinterCommunicationFactory
    {
        const string ERR_PRINTER_COMMS_NOT_SUPPORTED = "Printer communications not supported!";
        /// <summary>Creates the printer communication object.</summary>
        /// <param name="deviceName">The metaphorically "friendly" printer device name.</param>
        /// <param name="driverName">The driver name.</param>
        public static IPrinterCommunication GetPrinterCommunication(String deviceName, String driverName, ICommunicationsProtocol protocol)
        {
            IPrinterCommunication pc = null;

            // Case-sensitive driver-name matching. Any other name throws NotSupportedException,
            // and a null driver name throws when Equals is called on it.
            if (driverName.Equals("DYMO MobileLabeler"))
            {
                pc = new LabelManagerCommunication(deviceName, driverName, protocol);
            }
            else if (driverName.Equals("DYMO LabelManager PnP"))
            {
                pc = new LMBLECommunicaton(deviceName, driverName, protocol);
            }
            else if (driverName.Equals("DYMO LabelWriter Wireless"))
            {
                pc = new LabelWriterCommunication(deviceName, driverName, protocol);
            }
            else
            {
                throw new NotSupportedException(ERR_PRINTER_COMMS_NOT_SUPPORTED);
            }

            return pc;
        }

        /// <summary>Creates the communication with a LabelWriter on the network.</summary>
        /// <param name="address">"host;port" of the printer's raw print port.</param>
        public static IPrinterCommunication GetNetworkPrinterCommunication(String deviceName, String driverName, String address)
        {
            // No driver name is checked here; any name gets the network communication, built with
            // its two decorators and the address string.
            return new LabelWriterNetworkCommunication(deviceName, driverName, new LabelWriterNetworkCommunicationDecorator(), new LabelWriterNetworkPrinterDecorator(deviceName), address);
        }

        /// <summary>Creates the printer communication object.</summary>
        /// <param name="deviceName">The metaphorically "friendly" printer device name.</param>
        /// <param name="driverName">The driver name.</param>
        public static IPrinterCommunication GetBLEPrinterCommunication(String deviceName, String driverName, IBLECommunicationsProtocol protocol)
        {
            IPrinterCommunication pc = null;

            // Both single-roll drivers share one class, and only the twin driver gets the
            // roll-selecting subclass; other names throw.
            if (driverName.Equals("DYMO LabelWriter 550 Pro") || driverName.Equals("DYMO LabelWriter 5XL Pro"))
            {
                pc = new LWRollDetectionCommunication(deviceName, driverName, protocol);
            }
            else if (driverName.Equals("DYMO LabelWriter 550 Twin Pro"))
            {
                pc = new LWTwinRollDetectionCommunication(deviceName, driverName, protocol);
            }
            else
            {
                throw new NotSupportedException(ERR_PRINTER_COMMS_NOT_SUPPORTED);
            }

            return pc;
        }
    }

}
