using System;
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
            var splash = new SplashScreen("Resources/SplashScreen.png");
            splash.Show(true);
            App.Run(splash, new CommandLineParams(args));
        }
    }
}
