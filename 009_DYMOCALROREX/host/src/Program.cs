using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using DYMO.CALROREX;

namespace CALROREX
{
    /// <summary>
    /// Start of the desktop designer: shows the splash and hands the command line to App.Run.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // A running instance gets this command line (App.WriteSharedMemoryData) and comes to the front.
            var commandLineParams = new CommandLineParams(args);
            Process current = Process.GetCurrentProcess();
            Process first = Process.GetProcessesByName(current.ProcessName).FirstOrDefault(p => p.Id != current.Id && p.MainWindowHandle != IntPtr.Zero);
            if (first != null && !commandLineParams.IsInitializingOnly)
            {
                App.WriteSharedMemoryData(first.MainWindowHandle, commandLineParams.Serialize());
                Win32.OpenIcon(first.MainWindowHandle);
                Win32.SetForegroundWindow(first.MainWindowHandle);
                return;
            }
            var splash = new SplashScreen("Resources/SplashScreen.png");
            splash.Show(true);
            App.Run(splash, commandLineParams);
        }
    }
}
