using System;
using System.Windows.Threading;
using System.Threading;


namespace DYMO.Common
{
    public static class ThreadHelpers
    {
        /// <summary>
        /// Process the messages queue until the time elaps. (non-blocking)
        /// </summary>
        /// <param name="time">the time to process the message queue.</param>
        /// <param name="priority">the prioity of the dispatcher frame</param>
        public static void WaitFor(TimeSpan time, DispatcherPriority priority)
        {
            // Right now there are no other (non-finished) dispatcher frames, so there's nothing to give
            // an opportunity to run, which would then prevent our dispatcher frame from processing input.
            // To fix this, we explicitly dispatch something that doesn't do anything.
            //
            // We want to dispatch whenever the prioritized frame gets to run, so add a timer at the
            // higher priority.

            DispatcherTimer dt = new DispatcherTimer(priority);

            dt.Tick += new EventHandler(OnDispatched);
            dt.Interval = time;

            // The argument false makes the frame ignore the dispatcher's shutdown request. The
            // Tick handler is therefore the only thing that ends the loop.
            DispatcherFrame frame = new DispatcherFrame(false);
            dt.Tag = frame;

            dt.Start();

            // Blocks here until OnDispatched sets Continue to false.
            Dispatcher.PushFrame(frame);
        }

        public static void OnDispatched(Object sender, EventArgs args)
        {
            DispatcherTimer dt = (DispatcherTimer)sender;

            // Unhooked and stopped on the first tick, so the timer fires once and does not keep
            // the frame's reference alive.
            dt.Tick -= new EventHandler(OnDispatched);
            dt.Stop();

            DispatcherFrame frame = (DispatcherFrame)dt.Tag;
            frame.Continue = false;
        }
    }

    #region =============================== LOCK UTILS ========================================
    /// <summary>
    /// This class provides object locking which contributes in easy use and more readable code.
    /// </summary>
    public class Lock : IDisposable
    {
        #region Properties
        /// <summary>
        /// True only while this instance holds the monitor; Dispose clears it so a second Dispose
        /// does not exit again.
        /// </summary>
        bool _lockTaken;
        object _lockObj;

        public bool LockTaken
        {
            get { return _lockTaken; }
        }
        #endregion

        Lock(object lockObj, bool lockTaken)
        {
            _lockObj = lockObj;
            _lockTaken = lockTaken;
        }
        /// <summary>
        /// Tries to take the monitor within the timeout; 0 means no wait. The result must be
        /// checked through LockTaken, since a Lock is returned even when the monitor was not taken.
        /// Use it in a using block so the monitor is released.
        /// </summary>
        public static Lock TryEnter(object lockObj, int milliseconds = 0)
        {
            if (lockObj == null)
            {
                throw new NullReferenceException("lockObj cannot be null");
            }

            bool lockTaken = false;
            System.Threading.Monitor.TryEnter(lockObj, milliseconds, ref lockTaken);

            try
            {
                return new Lock(lockObj, lockTaken);
            }
            catch (Exception)
            {
                // If construction fails after the monitor was taken, the monitor is released here
                // so it cannot stay held with no owner to exit it.
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObj);
                }
                throw;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_lockTaken)
            {
                System.Threading.Monitor.Exit(_lockObj);
            }
            _lockTaken = false;
            _lockObj = null;
        }

        #endregion
    }
    #endregion
}
