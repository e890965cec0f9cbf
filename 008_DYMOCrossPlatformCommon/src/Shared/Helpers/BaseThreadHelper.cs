using System;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Common.Shared.Helpers
{
    /// <summary>
    /// Base implementation of the IThreadHelper.
    /// </summary>
    [DYMOExport(typeof(IThreadHelper), true)]
    public class BaseThreadHelper : IThreadHelper
    {
        /// <summary>
        /// Only the most recently started thread and task are kept; starting another replaces the
        /// reference.
        /// </summary>
        private Thread _thread;

        private Task _task;

        /// <summary>
        /// Gets the thread helper thread
        /// </summary>
        public Thread HelperThread
        {
            get { return _thread; }
        }

        /// <summary>
        /// Invokes the method on the main thread.
        /// </summary>
        /// <param name="action">Thread</param>
        public virtual void InvokeOnMainThread(Action action)
        {
        }

        /// <summary>
        /// Starts a thread from a provided thread start.
        /// </summary>
        /// <param name="threadStart">The delegate to start the thread on.</param>
        /// <param name="threadPriority">The thread priority</param>
        public void StartThread(Action threadStart, int threadPriority = (int)ThreadPriority.Normal)
        {
            // threadPriority is cast straight to ThreadPriority, so the int must be one of that
            // enum's values, or the Priority setter throws.
            _thread = new Thread(new ThreadStart(threadStart));
            _thread.Priority = (ThreadPriority)threadPriority;
            _thread.Start();
        }

        /// <summary>
        /// Sleeps the thread.
        /// </summary>
        /// <param name="timeSpan">Length of time to sleep.</param>
        public void Sleep(TimeSpan timeSpan)
        {
            Thread.Sleep(timeSpan);
        }

        /// <summary>
        /// Contains the thread such that the
        /// thread is joined with the calling
        /// thread.
        /// </summary>
        public void Join()
        {
            // Calling this before StartThread throws NullReferenceException.
            if (_thread.IsAlive)
            {
                _thread.Join();
            }
        }

        /// <summary>
        /// Kills the thread.
        /// </summary>
        public void Abort()
        {
            if (_thread.IsAlive)
            {
                // Thread.Abort throws PlatformNotSupportedException on .NET Core and later
                // runtimes.
                _thread.Abort();
            }
        }

        /// <summary>
        /// Gets the thread ID of the current thread.
        /// </summary>
        public string ID
        {
            get { return Thread.CurrentThread.ManagedThreadId.ToString(); }
        }

        /// <summary>
        /// Queues a user method to be run.
        /// </summary>
        /// <param name="workerMethod">Method to run.</param>
        /// <param name="payload">Payload to be sent in.</param>
        public void QueueUserWorkItem(Action<object> workerMethod, object payload)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(workerMethod), payload);
        }

        /// <summary>
        /// Starts a task in an asynchronous thread.
        /// </summary>
        /// <param name="taskToStart">The action to run as a task.</param>
        public void StartTask(Action taskToStart)
        {
            _task = new Task(taskToStart);
            // The continuation only logs faults; the exception is not rethrown to the caller.
            _task.ContinueWith(ExceptionHandler, TaskContinuationOptions.OnlyOnFaulted);
            _task.Start();
        }

        /// <summary>
        /// Disposes the task if it has run to completion.
        /// </summary>
        public void StopTask()
        {
            // Tasks that are still running, faulted or canceled are left undisposed; calling this
            // before StartTask throws.
            if (_task.Status == TaskStatus.RanToCompletion)
            {
                _task.Dispose();
            }
        }

        private static void ExceptionHandler(Task _task)
        {
            DYMOLog.Error(_task.Exception, "taskError: " + _task.Id + " " + _task.Status);
        }
    }
}
