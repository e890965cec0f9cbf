/*
 * Base for legacy printer connections that hands activation, deactivation, printing and
 * status-timer ticks to two injected decorators, passing itself so they can read its name and
 * state. When the SDK helper reports it is not running, a timer checks the connection every three
 * seconds from construction until Dispose. State and Connected raise their events only when a
 * value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.LabelAPI.Helpers;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI
{
    internal abstract class BaseLegacyPrinterCommunication : BasePropertyNotify, IPrinterCommunication, IPrint
    {
        #region Private Fields

        private System.Timers.Timer _statusTimer;
        private System.Threading.Timer _connectionTimer;
        /// <summary>
        /// Starts as Printing, so the first change to any other state raises PrintStateChanged.
        /// </summary>
        private EPrintState _state = EPrintState.Printing;
        private bool _connected;

        #endregion

        #region Constructor

        public BaseLegacyPrinterCommunication(string printerName, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator)
        {
            PrinterName = printerName;
            PrinterCommunicationDecorator = printerCommunicationDecorator;
            PrintDecorator = printDecorator;

            if (!DYMOSDKHelper.IsSDKRunning)
            {
                // A due time of 0 runs the first check at once, then every 3000 ms on a
                // thread-pool thread; the returned Task is not awaited.
                _connectionTimer = new System.Threading.Timer(p => this.UpdateConnectionStatus(), null, 0, 3000);
            }
        }

        #endregion

        #region Abstract Methods

        protected abstract Task UpdateConnectionStatus();

        internal abstract DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom);
        #endregion

        #region Internal Properties

        internal abstract Task UpdatePrinterStatus();
        internal abstract DYMOBitmap GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored);

        public string PrinterName { get; private set; }
        internal IPrinterCommunicationDecorator PrinterCommunicationDecorator { get; private set; }
        internal IPrintDecorator PrintDecorator { get; private set; }
        #endregion

        #region Public Methods

        public Task Activate(bool setQueueFromNewLPS = false)
        {
            // Passes this instance so the decorator can act on its printer name and state;
            // setQueueFromNewLPS is forwarded unchanged.
            return PrinterCommunicationDecorator.Activate(this, setQueueFromNewLPS);
        }

        public Task Deactivate()
        {
            PrinterCommunicationDecorator.Deactivate(this);
            return Task.CompletedTask;
        }
        #endregion

        #region Public Fields

        public event EventHandler PrintStateChanged;

        public EPrintState State
        {
            get { return _state; }
            protected set
            {
                if (_state != value)
                {
                    _state = value;
                    if (PrintStateChanged != null)
                    {
                        PrintStateChanged(this, new EventArgs());
                    }
                }
            }
        }
        #endregion

        #region Print Methods

        public Task Print(ILabel<ILayoutManager> label, PrintParameters printParam, IResolution resolution)
        {
            // Wraps the single label in a one-item list so both overloads reach the decorator
            // through the same call.
            List<ILabel<ILayoutManager>> someLabels = new List<ILabel<ILayoutManager>>() { label };

            return Print(someLabels, printParam, resolution);
        }

        public virtual Task Print(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            return PrintDecorator.Print(this, labels, printParam, resolution);
        }

        #endregion


        #region Public Events
        public event EventHandler<bool> ConnectionChanged;

        public bool Connected
        {
            get { return _connected; }
            internal set
            {
                if (value != _connected)
                {
                    _connected = value;
                    if (this.ConnectionChanged != null)
                    {
                        // Handlers receive the new value, and PropertyChanged follows for
                        // bindings; setting the value it already holds raises neither.
                        ConnectionChanged(this, _connected);
                    }
                    OnPropertyChanged("Connected");
                }
            }
        }
        #endregion

        #region IDispose

        public virtual void Dispose()
        {
            // Same condition as the constructor, which creates the connection timer only when the
            // SDK was not running.
            if (!DYMOSDKHelper.IsSDKRunning)
            {
                _connectionTimer.Dispose();
            }
            // Deactivation goes through the decorator after the connection timer is gone.
            this.Deactivate();
        }

        #endregion

        #region Status Timer
        internal virtual void StartStatusTimer()
        {
            // The timer and its handler are created once, so repeated starts do not attach the
            // handler again; later calls restart the same 5-second timer.
            if (_statusTimer == null)
            { 
            	_statusTimer = new System.Timers.Timer(5 * 1000); // 5 seconds
            	_statusTimer.Elapsed += _statusTimer_Elapsed;
            }
        	_statusTimer.Start(); 
        }

        internal virtual void StopStatusTimer()
        {
            // Does nothing if the status timer was never started.
            if (_statusTimer != null)
            {
                _statusTimer.Stop();
            }
        }

        #endregion

        private void _statusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on each 5-second tick on a thread-pool thread; all status handling is left to
            // the decorator.
            this.PrinterCommunicationDecorator.StatusTimerElapsed(this);
        }
    }
}
