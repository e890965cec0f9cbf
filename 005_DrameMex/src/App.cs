namespace DrameMex
{
    using System;
    using System.Windows;

    /// <summary>
    /// DrameMex.exe, started by the desktop designer to set up a network printer: runs the wizard window.
    /// </summary>
    static class App
    {
        [STAThread]
        static void Main()
        {
            new Application().Run(new MainWindow());
        }
    }
}
