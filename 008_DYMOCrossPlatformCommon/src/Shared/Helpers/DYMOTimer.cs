using DYMO.CrossPlatform.Common.Interfaces;
using System;
using System.Timers;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Common.Shared.Helpers
{
    /// <summary>
    /// Default implementation of IDYMOTimer.
    /// </summary>
    [DYMOExport(typeof(IDYMOTimer), false)]
    public class DYMOTimer : IDYMOTimer
    {
        #region Fields

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not on the thread that
        /// started it.
        /// </summary>
        private Timer _timer;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Creates an instance of a DYMOTimer
        /// </summary>
        public DYMOTimer()
        {
            // The interval is the Timer default, 100 ms, until Interval is set.
            _timer = new Timer();
            _timer.Elapsed += _timer_Elapsed;
        }

        #endregion

        #region IDYMOTimer Members

        /// <summary>
        /// Event handler for timer elapsed event.
        /// </summary>
        public event EventHandler Elapsed;

        /// <summary>
        /// Gets or sets whether the timer should continue to restart
        /// after it has elapsed.
        /// </summary>
        public bool AutoReset
        {
            get { return _timer.AutoReset; }
            set { _timer.AutoReset = value; }
        }

        /// <summary>
        /// Gets or sets the interval at which the timer elapses.
        /// </summary>
        public TimeSpan Interval
        {
            get { return TimeSpan.FromMilliseconds(_timer.Interval); }
            // Setting a zero or negative interval throws ArgumentException from Timer.
            set { _timer.Interval = value.TotalMilliseconds; }
        }

        /// <summary>
        /// Starts the timer.
        /// </summary>
        public void Start()
        {
            _timer.Start();
        }

        /// <summary>
        /// Stops the timer.
        /// </summary>
        public void Stop()
        {
            _timer.Stop();
        }

        /// <summary>
        /// Sets and gets an arbitrary
        /// data object for use with the timer.
        /// </summary>
        public object Tag { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the timer elapsed event from the Timer
        /// object and re-raises it publically.
        /// </summary>
        /// <param name="sender">Required for event handler.</param>
        /// <param name="e">Event arguments.</param>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Elapsed != null)
            {
                // Handlers receive this wrapper as sender and ElapsedEventArgs typed as EventArgs;
                // a handler removed between the check and the call can still cause a null call.
                Elapsed(this, e);
            }
        }

        #endregion
    }
}
