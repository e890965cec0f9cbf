/*
 * Offers a timer wrapper and a threading helper exported through the service locator. DYMOTimer
 * forwards System.Timers.Timer ticks to its own Elapsed event, with the wrapper as sender, and
 * converts Interval to and from milliseconds. BaseThreadHelper keeps only the most recently
 * started thread and task in fields, so Join, Abort and StopTask act on the last StartThread or
 * StartTask call.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DYMO.CrossPlatform.Common.Shared.Helpers
{
	/// <summary>
	/// DYMO timer.
	/// </summary>
	[DYMOExportAttribute(typeof(IDYMOTimer), false)]
	public class DYMOTimer : IDYMOTimer
	{
		private System.Timers.Timer _timer;

		public DYMOTimer()
		{
			_timer = new System.Timers.Timer();
			_timer.Elapsed += new System.Timers.ElapsedEventHandler(_timer_Elapsed);
		}

		public event System.EventHandler Elapsed;

		public bool AutoReset
		{
			get { return _timer.AutoReset; }
			set { _timer.AutoReset = value; }
		}

		public TimeSpan Interval
		{
			get { return TimeSpan.FromMilliseconds(_timer.Interval); }
			// The value must be positive; a zero or negative TimeSpan makes the underlying timer
			// throw ArgumentException.
			set { _timer.Interval = value.TotalMilliseconds; }
		}

		public void Start()
		{
			_timer.Start();
		}

		public void Stop()
		{
			_timer.Stop();
		}

		public object Tag { get; set; } = default(object);

		private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// With no SynchronizingObject set, this runs on a thread-pool thread, so handlers must
			// not assume the thread that started the timer.
			if (Elapsed != null)
			{
				Elapsed(this, e);
			}
		}
	}

	/// <summary>
	/// Base thread helper.
	/// </summary>
	[DYMOExportAttribute(typeof(IThreadHelper), true)]
	public class BaseThreadHelper : IThreadHelper
	{
		Thread _thread;
		Task _task;

		public Thread HelperThread
		{
			get { return _thread; }
		}

		public virtual void InvokeOnMainThread(Action action)
		{
			//should be implemented in explicit helper
		}

		/// <summary>
		/// threadPriority is cast straight to ThreadPriority, so callers pass its integer values, 0
		/// for Lowest up to 4 for Highest.
		/// </summary>
		public void StartThread(Action threadStart, int threadPriority = (int)System.Threading.ThreadPriority.Normal)
		{
			_thread = new Thread(new ThreadStart(threadStart));
			_thread.Priority = (ThreadPriority)threadPriority;
			_thread.Start();
		}

		public void Sleep(TimeSpan timeSpan)
		{
			Thread.Sleep(timeSpan);
		}

		/// <summary>
		/// Requires a prior StartThread call, since _thread stays null until then.
		/// </summary>
		public void Join()
		{
			if (_thread.IsAlive)
			{
				_thread.Join();
			}
		}

		public void Abort()
		{
			if (_thread.IsAlive)
			{
				_thread.Abort();
			}
		}

		public string ID
		{
			get { return Thread.CurrentThread.ManagedThreadId.ToString(); }
		}

		public void QueueUserWorkItem(Action<object> workerMethod, object payload)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(workerMethod), payload);
		}

		public void StartTask(Action taskToStart)
		{
			_task = new Task(taskToStart);
			// The continuation runs only when the task faults, logging its exception through
			// ExceptionHandler.
			_task.ContinueWith(ExceptionHandler, TaskContinuationOptions.OnlyOnFaulted);
			_task.Start();
		}

		public void StopTask()
		{
			// Only a task that ran to completion is disposed; a running or faulted task is left as
			// it is, and StartTask must have been called first.
			if (_task.Status == TaskStatus.RanToCompletion)
			{
				_task.Dispose();
			}
		}

		static void ExceptionHandler(Task _task)
		{
			DYMOLog.Error(_task.Exception, "taskError: " + _task.Id.ToString() + " " + _task.Status.ToString());
		}
	}
}
