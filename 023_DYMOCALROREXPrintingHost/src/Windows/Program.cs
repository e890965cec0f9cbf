/*
 * Entry point of the Windows tray host. Logging is set up first, and switches are read trimmed and
 * in lowercase. Only one instance may run. Given /i, /u or /x, it runs that single action and
 * shuts down; otherwise it runs the WPF app until an explicit shutdown.
 */
using DYMO.CALROREX.Printing.Service;
using System;
using System.Diagnostics;
using System.Linq;

namespace DYMO.CALROREX.Printing.Host
{
	static class Program
	{
		/// <summary>
		/// Tray program; /i sets up, /u cleans up, /x repairs the service host, then exits.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Logger.Setup(Settings.LogLocation);

			var cmdLine = args.Select(p => p.Trim().ToLower()).ToList();
			bool setup = cmdLine.Contains("/i"), cleanup = cmdLine.Contains("/u"), repair = cmdLine.Contains("/x");

			// A second instance returns here before creating anything.
			if (!SingleInstance.Singleton.Enter())
				return;

			try
			{
				// OnExplicitShutdown keeps the process alive when windows close; only an explicit
				// shutdown ends it.
				var app = new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
				var context = new WebServiceAppContext(!(setup || cleanup || repair));

				if (setup || cleanup || repair)
				{
					// When several switches are given, setup wins over cleanup, and cleanup over
					// repair.
					if (setup) context.Setup();
					else if (cleanup) context.Cleanup();
					else context.Repair();
					context.ShutDown();
					return;
				}

				app.Run();
			}
			catch (OperationCanceledException ex)
			{
				// A cancellation is only traced; finally still releases the single-instance mutex.
				Trace.TraceInformation(ex.Message);
			}
			finally
			{
				SingleInstance.Singleton.Exit();
			}
		}
	}
}
