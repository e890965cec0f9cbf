/*
 * Defines the spooler-status handler signature and a gateway contract that takes printers, adds
 * per-printer monitors, starts, stops and raises status-change events.
 */
using System.Collections.Generic;

namespace DYMO.Common.PrinterSupport
{
    public delegate void SpoolerStatusChangedHandler(object sender, SpoolerStatusEventArgs e);
}

namespace DYMO.Common.PrinterSupport.Interfaces
{
    public interface ISpoolerMonitorGateway
    {
        void SetPrinters(List<InstalledPrinter> printers);
        void AddPrinterMonitor(InstalledPrinter printer);
        /// <summary>
        /// Start and Stop report success as a bool.
        /// </summary>
        bool Start();
        bool Stop();
        event SpoolerStatusChangedHandler OnSpoolerStatusChanged;
    }
}
