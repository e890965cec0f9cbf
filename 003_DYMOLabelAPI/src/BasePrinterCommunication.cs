using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public;
using DYMO.LabelAPI.Public.CommonClasses;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Resources.Localization;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Shared printing flow for one printer. T is the status model kept by StatusResult and
    /// compared old against new in HandleStatusResult.
    /// </summary>
    internal abstract class BasePrinterCommunication<T> : IPrint, IPrinterCommunication, IDisposable, IPrinterConnected, IPrinterVersion where T : CommandResult
    {
        #region Private Fields
        private const string ERROR_ACTIVATE_PRINTER_FAIL = "failed to activate printer!";
        private const string ERROR_DEACTIVATE_PRINTER_FAIL = "failed to deactivate printer!";
        private ManualResetEvent _resetEvent = new ManualResetEvent(true);
        private object _statusLock = new object();
        protected string _connectionString = "";
        private IDYMOTimer _printStatusTimer;
        private bool _errorOccured;
        private IDYMOTimer _statusTimer;
        private object _statusTimerLock = new object();
        #endregion

        #region Protected Propetries

        protected string Drivername { get; set; }
        /// <summary>
        /// Activate makes up to ConnectionRetries + 1 status attempts: with 5 that is 6 tries, each
        /// after a 1 s delay.
        /// </summary>
        protected virtual int ConnectionRetries => 5;

        #endregion

        #region Abstracts
        /// <summary>
        /// The Printer model this communication use to connect to a printer.
        /// </summary>
        public abstract EPrinterModel PrinterModel { get; }

        /// <summary>
        /// Max line size communication for this printer.
        /// </summary>
        public abstract int MaxLineSize { get; }

        /// <summary>
        /// USB printers close connection between prints, to allow for switching between printers.
        /// Network printers like our EtherCon printers can keep the connection open.
        /// </summary>
        public abstract bool KeepConnectionAlive { get; }

        /// <summary>
        /// Method to override to implement a specific printer status check.
        /// Status results should be handled in HandleStatusResult method.
        /// </summary>
        /// <returns>A value indicating if the check was successfully executed.</returns>
        protected abstract bool CheckPrinterStatus();

        /// <summary>
        /// Method to override to implement specific result handling based on
        /// new/old values.
        /// </summary>
        /// <param name="oldValue">Old model</param>
        /// <param name="newValue">New model</param>
        protected abstract void HandleStatusResult(T oldValue, T newValue);

        protected virtual EPrintQuality GetPrintQualityForlabel(ILabel<ILayoutManager> label)
        {
            return EPrintQuality.pqText;
        }


        #endregion

        #region Communication Properties

        /// <summary>
        /// This sets the communication protocol used to communicate to the device.
        /// The communication protocol handles how the command is packaged or
        /// how it should be sent to the device and what type of device it is.
        /// </summary>
        protected ICommunicationsProtocol CommunicationProtocol { get; private set; }

        /// <summary>
        /// Printer polling mode.
        /// </summary>
        /// <remarks>
        /// Printer polling mode.
        /// Default implementation returns DuringPrinting.
        /// </remarks>
        protected virtual EPollingMode PollingMode => EPollingMode.DuringPrinting;

        /// <summary>
        /// Interval to poll for status information, while print job is running.
        /// </summary>
        /// <remarks>
        /// Interval to poll for status information, while print job is running.
        /// Default implementations returns 1 seconds.
        /// </remarks>
        protected virtual TimeSpan PrintStatusInterval => TimeSpan.FromMilliseconds(1000);

        /// <summary>
        /// Interval to poll for status information, while printer is idle.
        /// </summary>
        /// <remarks>
        /// Interval to poll for status information, while printer is idle.
        /// Default implementations returns 5 seconds.
        /// </remarks>
        protected virtual TimeSpan IdleStatusInterval => TimeSpan.FromSeconds(5);
        #endregion

        #region Protected Software Methods/Fieldss

        protected string ErrorMessage = "";
        protected EPrintState _printerState;

        private T _latestStatusResult;

        protected T StatusResult
        {
            get
            {
                lock (_statusLock)
                {
                    return _latestStatusResult;
                }
            }
            // HandleStatusResult runs inside the lock, so a handler that reads StatusResult on
            // another thread and waits for it would deadlock.
            set
            {
                lock (_statusLock)
                {
                    T old = _latestStatusResult;
                    _latestStatusResult = value;
                    HandleStatusResult(old, _latestStatusResult);
                }
            }
        }

        /// <summary>
        /// Create class with connecting string/printer name and communication protocol.
        /// </summary>
        /// <param name="connectionString">Printer connection string.</param>
        /// <param name="commsProtocol">Communication protocol to use.</param>
        public BasePrinterCommunication(string connectionString, string driverName, ICommunicationsProtocol commsProtocol)
        {
            _connectionString = connectionString;
            CommunicationProtocol = commsProtocol;
            Drivername = driverName;
        }

        #endregion

        #region Print Methods

        /// <summary>
        /// PrintState changed event.
        /// </summary>
        public event EventHandler PrintStateChanged;

        public EPrintState State
        {
            get { return _printerState; }
            protected set
            {
                if (value != _printerState)
                {
                    _printerState = value;
                    OnPrintStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Perform a print using a single label and the print parameters.
        /// </summary>
        /// <param name="label">Label layout.</param>
        /// <param name="printParam">Print specifications.</param>
        /// <param name="resolution">resolution to print bitmaps in</param>
        public virtual Task Print(ILabel<ILayoutManager> label, PrintParameters printParameters, IResolution resolution)
        {
            List<ILabel<ILayoutManager>> someLabels = new List<ILabel<ILayoutManager>>() { label };

            return Print(someLabels, printParameters, resolution);
        }

        /// <summary>
        /// Perform a print using a collection of labels and the print parameters.
        /// </summary>
        /// <param name="labels">Bitmaps used in print.</param>
        /// <param name="printParameters">Print specifications.</param>
        /// <param name="resolution">resolution to print bitmaps in</param>
        public Task Print(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParameters, IResolution resolution)
        {
            // Idle polling is stopped first so its checks don't share the channel with print data.
            // Every exit path in finally turns polling back on, directly or via
            // EndStatusWhilePrinting.
            DisableStatusWhileIdle();
            bool haveLock = false;
            try
            {
                if (!KeepConnectionAlive)
                {
                    CommunicationProtocol.Open(_connectionString);
                }

                // On failure the thrown busy exception still passes through finally, which enables
                // idle polling again. The call here is repeated before the log and throw.
                haveLock = GetPrintLock();

                if (!haveLock)
                {
                    EnableStatusWhileIdle();
                    DYMOLog.Info("failed to obtain lock on printer!");
                    throw new DYMOPrinterException(PrinterExceptionsLoc.DPEPrinterBusy);
                }

                State = EPrintState.Printing;

                if (PollingMode == EPollingMode.DuringPrinting)
                {
                    BeginStatusWhilePrinting();
                }

                foreach (ILabel<ILayoutManager> label in labels)
                {
                    DYMOBitmap bmp = BitmapFactory.CreateTrimmed(label, resolution, printParameters.Mirror, false);
                    printParameters.PrintQuality = GetPrintQualityForlabel(label);
                    printParameters.PrinterModel = PrinterModel;
                    printParameters.MaxLineSize = MaxLineSize;

                    // Quality, model and line size are written onto the shared printParameters for
                    // each label, so the caller's object changes after the call.
                    PrintParamsHelper.ApplyLabelSpecificParams(printParameters, label.LabelInfo, this);

                    IPRNConverter converter = ServiceLocator.Instance.CreateTypeFromInterface<IPRNConverter>();
                    if (PollingMode == EPollingMode.BetweenPages)
                    {
                        // In BetweenPages mode the converter is given a status check it can call
                        // between pages to stop when the printer reports an error.
                        converter.PrintBitmap(bmp, CommunicationProtocol, printParameters, CheckPrinterStatusHasError);
                    }
                    else
                    {
                        converter.PrintBitmap(bmp, CommunicationProtocol, printParameters, null);
                    }
                }

                if (PollingMode == EPollingMode.AfterPrinting)
                {
                    // Wait for print to finish before we start polling printer status (only macOS 11+)
                    IDeviceInfo deviceInfo = ServiceLocator.Instance.CreateTypeFromInterface<IDeviceInfo>();
                    if (deviceInfo.OperatingSystem == EOperatingSystem.MacOS && deviceInfo.OSVersion.Major >= 11)
                    {
                        double totalInches = 0;
                        foreach (ILabel<ILayoutManager> label in labels)
                        {
                            // Rough print-time estimate: each label counts as at least 4 units of
                            // width plus 2, per copy. Example: a 3-wide label with 2 copies gives
                            // (4 + 2) * 2 = 12, which is slept as 12 seconds.
                            totalInches += (Math.Max(label.LabelSize.Width, 4f) + 2f) * printParameters.Copies;
                        }
                        IThreadHelper threadHelper = ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper>();
                        threadHelper.Sleep(TimeSpan.FromSeconds(totalInches));
                    }
                    BeginStatusWhilePrinting();
                }
            }
            catch (DYMOPrinterException ex)
            {
                DYMOLog.Error(ex);
                throw;
            }
            catch (DYMOCommunicationException ex)
            {
                DYMOLog.Error(ex);
                throw new DYMOPrinterException("Error connecting to printer", ex);
            }
            finally
            {
                // Only with the lock is a print-status wait pending. EndStatusWhilePrinting blocks
                // until the printer reports Idle or Error and may throw from finally; the other
                // paths close a connection that is not kept alive here.
                if (haveLock) // release lock if we have it
                {
                    if (PollingMode == EPollingMode.DuringPrinting || PollingMode == EPollingMode.AfterPrinting)
                    {
                        EndStatusWhilePrinting();
                    }
                    else
                    {
                        if (!KeepConnectionAlive)
                        {
                            CommunicationProtocol.Close();
                        }
                        EnableStatusWhileIdle();
                    }
                }
                else
                {
                    if (!KeepConnectionAlive)
                    {
                        CommunicationProtocol.Close();
                    }
                    EnableStatusWhileIdle();
                }
            }
            return Task.CompletedTask;
        }

        protected virtual bool GetPrintLock()
        {
            return true;
        }

        #endregion

        #region Public Fields

        private bool _isConnected;

        /// <summary>
        /// Gets or sets value indicating if the device is connected.
        /// </summary>
        public bool Connected
        {
            get { return _isConnected; }
            set
            {
                if (_isConnected != value)
                {
                    _isConnected = value;
                    OnConnectionChanged(value);
                }
            }
        }
        #endregion

        #region Public Events

        /// <summary>
        /// The Connection changed event that will be raised when the connection state
        /// changes.
        /// </summary>
        public event EventHandler<bool> ConnectionChanged;

        /// <summary>
        /// Called when connection to the printer was changed.
        /// <param name="e">Connection status.</param>
        /// </summary>
        protected virtual void OnConnectionChanged(bool e)
        {
            if (ConnectionChanged != null)
            {
                ConnectionChanged.Invoke(this, e);
            }
        }
        #endregion

        #region Activate/Deactive

        /// <summary>
        /// Check connection and get initial printer status.
        /// </summary>
        public Task Activate(bool setQueueFromNewLPS = false)
        {
            // Does nothing when already connected, so calling it again gives no retries and no
            // extra timers.
            if (!_isConnected)
            {
                try
                {
                    if (KeepConnectionAlive)
                    {
                        CommunicationProtocol.Open(_connectionString);
                    }

                    int retry = ConnectionRetries;
                    bool success = false;
                    do
                    {
                        Task.Delay(1000).Wait();
                        success = CheckPrinterStatusWithConnection();

                    } while (retry-- > 0 && !success);

                    // If we have a status result it means Activate was run successfully
                    // and the connected method was called on the UI. So now its ok to
                    // reenable idle polling
                    if (StatusResult != null)
                    {
                        EnableStatusWhileIdle();
                    }
                }
                catch (DYMOCommunicationException ex)
                {
                    DYMOLog.Info(ERROR_ACTIVATE_PRINTER_FAIL);
                    throw new DYMOPrinterException(PrinterExceptionsLoc.DPEFailedToConnect, ex);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stops idle status polling and closes the connection to the printer.
        /// </summary>
        public Task Deactivate()
        {
            // Ignored while printing, so an active job keeps its connection and polling.
            if (State != EPrintState.Printing)
            {
                DisableStatusWhileIdle();
                try
                {
                    // Connected is cleared before Close, so listeners are told even if Close
                    // throws.
                    Connected = false; 
                    CommunicationProtocol.Close();
                }
                catch (DYMOCommunicationException ex)
                {
                    DYMOLog.Info(ERROR_DEACTIVATE_PRINTER_FAIL);
                    throw new DYMOPrinterException(PrinterExceptionsLoc.DPEFailedToDisconnect, ex);
                }
            }
            return Task.CompletedTask;
        }
        #endregion

        #region Printer Version

        /// <summary>
        /// Gets XMl version description
        /// </summary>
        /// <returns></returns>
        public VersionInfo GetVersionInfo()
        {
            return GetPrinterVersionWithConnection();
        }

        /// <summary>
        /// Communication errors are logged and give null rather than an exception. If it fails
        /// after Open, the connection is left open.
        /// </summary>
        private VersionInfo GetPrinterVersionWithConnection()
        {
            VersionInfo version = null;
            try
            {
                if (!KeepConnectionAlive)
                {
                    CommunicationProtocol.Open(_connectionString);
                }

                version = GetPrinterVersion();

                if (!KeepConnectionAlive)
                {
                    CommunicationProtocol.Close();
                }
                return version;
            }
            catch (DYMOCommunicationException dex)
            {
                DYMOLog.Error(dex, "CheckPrinterStatusWithConnection() - DYMOPrinterException: " + dex);
            }
            return version;
        }

        protected virtual VersionInfo GetPrinterVersion()
        {
            VersionInfo version = null;
            var versionReadCommand = new CommandProcessor<CommandVersion, CommandResultVersion>(this.CommunicationProtocol);
            try
            {
                versionReadCommand.ProcessCommand();
                version = versionReadCommand.ResultValue.AsVersionInfo();
            }
            catch (DYMOPrinterException dex)
            {
                DYMOLog.Error(dex, "GetVersionInfo() - DYMOPrinterException: " + dex);
            }
            return version;
        }
        #endregion

        #region Status Helpers

        /// <summary>
        /// Starts timer used to idle poll printer to verify status.
        /// </summary>
        protected void EnableStatusWhileIdle()
        {
            DisableStatusWhileIdle();

            _statusTimer = ServiceLocator.Instance.CreateTypeFromInterface<IDYMOTimer>();
            _statusTimer.Interval = IdleStatusInterval;
            _statusTimer.Elapsed += OnStatusTimer;
            _statusTimer.Start();
        }

        /// <summary>
        /// Stops idle status poll timer.
        /// </summary>
        protected void DisableStatusWhileIdle()
        {
            lock (_statusTimerLock)
            {
                if (_statusTimer != null)
                {
                    _statusTimer.Stop();
                    _statusTimer = null;
                }
            }
        }

        /// <summary>
        /// Called when print state has been changed.
        /// </summary>
        protected virtual void OnPrintStateChanged(EventArgs e)
        {
            EventHandler handler = this.PrintStateChanged;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Gets status for the printer. Connection is opened/closed before/after the request.
        /// </summary>
        private bool CheckPrinterStatusWithConnection()
        {
            try
            {
                if (!KeepConnectionAlive)
                {
                    CommunicationProtocol.Open(_connectionString);
                }

                var returnVal = CheckPrinterStatus();

                if (!KeepConnectionAlive)
                {
                    CommunicationProtocol.Close();
                }

                return returnVal;
            }
            catch (DYMOCommunicationException dex)
            {
                DYMOLog.Error(dex, "CheckPrinterStatusWithConnection() - DYMOPrinterException: " + dex);
                // A communication failure marks the printer as errored and disconnected and stops
                // idle polling. Activate must be called to resume.
                State = EPrintState.Error;
                Connected = false;
                DisableStatusWhileIdle();
            }
            return false;
        }

        /// <summary>
        /// The status check's own return value is ignored; only the State that it updates decides
        /// the result.
        /// </summary>
        private bool CheckPrinterStatusHasError()
        {
            CheckPrinterStatus();
            return State == EPrintState.Error;
        }

        /// <summary>
        /// Checks printer status until job is confirmed either Idle or Errored.
        /// </summary>
        private void BeginStatusWhilePrinting()
        {
            // The reset event starts signalled, so it is reset here; otherwise
            // EndStatusWhilePrinting would return at once.
            _errorOccured = false;
            _resetEvent.Reset();
            _printStatusTimer = ServiceLocator.Instance.CreateTypeFromInterface<IDYMOTimer>();
            _printStatusTimer.Interval = PrintStatusInterval;
            _printStatusTimer.Elapsed += (sender, args) => {
                // The timer is stopped during each check so slow checks never overlap. It restarts
                // only while the state is still Printing, or any state other than Idle or Error. A
                // check that throws, as when the connection drops, ends the job as an error.
                _printStatusTimer.Stop();
                try
                {
                    CheckPrinterStatus();
                }
                catch (Exception)
                {
                    State = EPrintState.Error;
                }

                switch (State)
                {
                    case EPrintState.Idle:
                        _resetEvent.Set();
                        break;
                    case EPrintState.Error:
                        _errorOccured = true;
                        _resetEvent.Set();
                        break;
                    case EPrintState.Printing:
                    default:
                        _printStatusTimer.Start();
                        break;
                }
            };
            _printStatusTimer.Start();
        }

        /// <summary>
        /// Blocks until print status returns to Idle or an error has occurred. Then resumes idle status.
        /// </summary>
        private void EndStatusWhilePrinting()
        {
            // Blocks the printing thread with no timeout until a tick sees Idle or Error. When the
            // print failed before polling began, the event is still signalled and the first print
            // has no print timer yet.
            _resetEvent.WaitOne();
            _printStatusTimer?.Stop();
            if (!KeepConnectionAlive)
            {
                CommunicationProtocol.Close();
            }
            EnableStatusWhileIdle();

            if (_errorOccured)
            {
                // ErrorMessage is whatever a subclass last set; idle polling has already been
                // re-enabled before this throw.
                throw new DYMOPrinterException(ErrorMessage);
            }
        }

        /// <summary>
        /// Internal handler to get/poll printer status.
        /// </summary>
        private void OnStatusTimer(object sender, EventArgs e)
        {
            // Stopping before the check prevents overlapping polls. A failed check leaves the
            // timer stopped, which ends idle polling. The timer that fired is used, and restarted
            // only while it is still the idle timer: a print may disable it during the check.
            IDYMOTimer timer = (IDYMOTimer)sender;
            timer.Stop();
            if (CheckPrinterStatusWithConnection())
            {
                lock (_statusTimerLock)
                {
                    if (timer == _statusTimer)
                    {
                        timer.Start();
                    }
                }
            }
        }

        #endregion

        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Only closes the protocol. Status timers are not stopped here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    CommunicationProtocol.Close();
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
