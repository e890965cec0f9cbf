/*
 * Static wrappers over the Windows spooler layer. Each per-printer query builds a new
 * SpoolerPrinter from the name and turns its nullable answer into a plain bool or string, with
 * null becoming false or an empty string. GetPrinters and GetPrinterPaperInfos copy the library's
 * records into the program's own InstalledPrinter and DriverPaperInfo types, so callers never hold
 * spooler objects. No state is kept between calls.
 */
using System.Collections.Generic;
using System.Linq;
using DYMO.Common.PrinterSupport;
using DYMO.Common.PrinterSupport.Interfaces;
using DYMO.Printer.Windows.Base;
using DYMO.Printer.Windows.Base.Spooler;

namespace DYMO.CALROREX.Runtime;

public class ManagedPrintingSupportGateway
{
    public static List<InstalledPrinter> GetPrinters()
    {
        // Only the name and driver name are copied into each InstalledPrinter; other fields of the
        // installed-printer records are not carried over.
        return PrinterManager.GetInstalledPrinters(true)
            .Select(x => new InstalledPrinter(x.Name, x.DriverName))
            .ToList();
    }

    public static bool IsPrinterConnected(string printerName)
    {
        // A null answer from the spooler is reported as not connected.
        return new SpoolerPrinter(printerName).IsConnected() ?? false;
    }

    public static bool IsPrinterConnectedLegacy(string printerName)
    {
        return new SpoolerPrinter(printerName).IsConnectedLegacy() ?? false;
    }

    public static bool IsPrinterLocal(string printerName)
    {
        return new SpoolerPrinter(printerName).IsLocal() ?? false;
    }

    public static bool IsPrinterNetworked(string printerName)
    {
        return new SpoolerPrinter(printerName).IsRemote() ?? false;
    }

    public static string GetPrinterDriverName(string printerName)
    {
        // Callers get an empty string instead of null when no driver name comes back.
        return new SpoolerPrinter(printerName).GetPrinterDriverName() ?? string.Empty;
    }

    public static List<IDriverPaperInfo> GetPrinterPaperInfos(InstalledPrinter printer)
    {
        var printerDriver = new SpoolerPrinter(printer.Name);
        // Each paper entry is copied field by field, with Id mapped to ID, and the list is typed
        // as IDriverPaperInfo so callers depend only on the interface.
        return printerDriver.GetPaperInfo().Select(x => new DriverPaperInfo
        {
            ID = x.Id,
            Name = x.Name,
            Height = x.Height,
            Width = x.Width,
            OriginX = x.OriginX,
            OriginY = x.OriginY,
            PrintableHeight = x.PrintableHeight,
            PrintableWidth = x.PrintableWidth
        }).ToList<IDriverPaperInfo>();
    }
}
