/*
 * Adapts a SpoolerMonitor to ISpoolerMonitorGateway. The constructor subscribes to the monitor's
 * OnChange, which turns printer added, deleted, job started and job ended changes into
 * SpoolerStatusEventArgs raised through OnSpoolerStatusChanged. Printers to watch are handed over
 * by name only, through SetPrinters or AddPrinterMonitor. Start and Stop forward to the monitor
 * and return its result, and Dispose releases it.
 */
using DYMO.Common;
using DYMO.Common.PrinterSupport;
using DYMO.Common.PrinterSupport.Interfaces;
using DYMO.Printer.Windows.Base.Spooler.Monitoring;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;

namespace DYMO.CALROREX.Runtime;

[SupportedOSPlatform("windows8.0")]
public class ManagedSpoolerMonitorGateway : ISpoolerMonitorGateway, IDisposable
{
    public event SpoolerStatusChangedHandler OnSpoolerStatusChanged;
    private readonly SpoolerMonitor _spoolerMonitor = new SpoolerMonitor();

    public ManagedSpoolerMonitorGateway()
    {
        // The subscription is made once here and lasts for the gateway's lifetime.
        _spoolerMonitor.OnChange += OnChange;
    }

    /// <summary>
    /// Configuration and default-printer changes are dropped without an event, and any other change
    /// type throws ArgumentOutOfRangeException out of this handler.
    /// </summary>
    private void OnChange(object sender, PrinterChangeEventArgs e)
    {
        switch (e.ChangeType)
        {
            case PrinterChangeType.PrinterAdded:
                // The null-conditional invoke skips raising when nothing is subscribed, and each
                // event carries a new InstalledPrinter built from the changed printer's name and
                // driver name.
                OnSpoolerStatusChanged?.Invoke(this, new SpoolerStatusEventArgs(new InstalledPrinter(e.Printer.Name, e.Printer.DriverName), EPrinterStatusChanged.Added)); break;
            case PrinterChangeType.PrinterDeleted:
                OnSpoolerStatusChanged?.Invoke(this, new SpoolerStatusEventArgs(new InstalledPrinter(e.Printer.Name, e.Printer.DriverName), EPrinterStatusChanged.Removed)); break;
            case PrinterChangeType.JobStarted:
                OnSpoolerStatusChanged?.Invoke(this, new SpoolerStatusEventArgs(new InstalledPrinter(e.Printer.Name, e.Printer.DriverName), EPrinterStatusChanged.JobStarted)); break;
            case PrinterChangeType.JobEnded:
                OnSpoolerStatusChanged?.Invoke(this, new SpoolerStatusEventArgs(new InstalledPrinter(e.Printer.Name, e.Printer.DriverName), EPrinterStatusChanged.JobEnded)); break;
            case PrinterChangeType.ConfigurationChanged:
            case PrinterChangeType.DefaultPrinterChanged:
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void SetPrinters(List<InstalledPrinter> printers)
    {
        // Only the names reach the monitor, so the driver names are dropped here.
        _spoolerMonitor.SetPrinters(printers.Select(x => x.Name).ToList());
    }

    public void AddPrinterMonitor(InstalledPrinter printer)
    {
        _spoolerMonitor.AddPrinterMonitor(printer.Name);
    }

    public bool Start()
    {
        return _spoolerMonitor.Start();
    }

    public bool Stop()
    {
        return _spoolerMonitor.Stop();
    }

    public void Dispose()
    {
        _spoolerMonitor?.Dispose();
    }
}
