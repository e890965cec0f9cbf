using System.Threading;

namespace DYMO.CALROREX.Printing.Host
{
	/// <summary>
	/// One tray program per user session: a named mutex held while the program runs.
	/// </summary>
	sealed class SingleInstance
	{
		internal static readonly SingleInstance Singleton = new SingleInstance();

		Mutex _mutex;

		internal bool Enter()
		{
			if (_mutex != null)
				return true;

			var mutex = new Mutex(false, @"Local\DYMO.CALROREX.Printing.Host");
			try
			{
				if (!mutex.WaitOne(0))
				{
					mutex.Dispose();
					return false;
				}
			}
			catch (AbandonedMutexException)
			{
			}

			_mutex = mutex;
			return true;
		}

		internal void Exit()
		{
			if (_mutex == null)
				return;

			_mutex.ReleaseMutex();
			_mutex.Dispose();
			_mutex = null;
		}
	}
}
