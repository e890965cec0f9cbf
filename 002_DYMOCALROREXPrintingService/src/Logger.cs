/*
 * Sets up file logging through the Trace system, and writes exceptions, including each inner
 * exception, as trace errors.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace DYMO.CALROREX.Printing.Service
{
	public static class Logger
	{
		private const string ListenerName = "CALROREXWebService.log";
		private const TraceOptions DefaultOptions = TraceOptions.DateTime;
		private const int MaxLogSize = 16 * 1024 * 1024;

		public static void Setup(string logFileName)
		{
			var listeners = Trace.Listeners;

			// When no listener named Default is registered, Setup adds nothing and leaves
			// AutoFlush untouched.
			if (listeners["Default"] == null)
			{
			    return;
            }

		    Trace.AutoFlush = true;

			// The file listener is capped at 16 * 1024 * 1024 = 16777216 bytes and receives
			// DateTime as its trace options.
			listeners.Add(new LogTraceListener(logFileName, ListenerName, DefaultOptions, MaxLogSize));
            var asmName = Assembly.GetEntryAssembly().GetName();
            Trace.TraceInformation("Starting {0} {1}", asmName.Name, asmName.Version);
		}

        public static void LogException(string text, Exception ex)
        {
            // Writes one error entry per level: an exception wrapping one inner exception yields
            // two entries, both starting with text.
            while (ex != null)
            {
                Trace.TraceError(text + ": " + ex.Message + "\r\n" + ex.StackTrace);
                ex = ex.InnerException;
            }
        }
    }
}
