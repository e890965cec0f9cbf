/*
 * Lists the installed printers whose driver model is in PrinterInfoDictionary with a category
 * inside a chosen mask. Each one is wrapped as a LabelWriter, tape or DZ printer object. The list
 * is fetched through PrintingSupportGateway on first access and cached for the life of the
 * instance. The same filter splits installed printers into matching and non-matching sets for
 * spooler monitors, and the subclasses differ only in the mask they set.
 */
namespace DYMO.CALROREX.Runtime
{
    using System.Collections;
    using System.Collections.Generic;

    using DYMO.Common;
    using DYMO.Common.PrinterSupport;
    using DYMO.CALROREX.Runtime.PrinterSupport;
    using DYMO.Managed;

    public class Printers : IEnumerable<Printer>
    {
        private List<Printer> _printers;
        private SpoolerMonitorGateway _spoolerMonitor;
        private PrinterCategory _category;

        public Printers()
        {
            // The default mask is LabelWriter and Tape together. Subclass constructors run after
            // this one and replace it.
            Category = PrinterCategory.LabelWriter | PrinterCategory.Tape;
        }

        public Printers(PrinterCategory categories)
        {
            Category = categories;
        }

        public List<Printer> AllPrinters
        {
            get
            {
                // Built only once, so this instance never sees printers installed or removed
                // later.
                if (_printers == null)
                {
                    _printers = Init();
                }
                return _printers;
            }
        }

        protected PrinterCategory Category
        {
            get
            {
                return _category;
            }
            set { _category = value; }
        }

        protected virtual List<Printer> Init()
        {
            List<Printer> printers = new List<Printer>();

            List<InstalledPrinter> installedPrinters = RetrieveInstalledPrinters();

            foreach (InstalledPrinter printer in installedPrinters)
            {
                // The indexer cannot miss here, because RetrieveInstalledPrinters keeps only
                // drivers present in the dictionary. Categories other than these three cases are
                // dropped, even when they pass the mask.
                switch (PrinterInfoDictionary.Instance[printer.DriverName].Category)
                {
                    case PrinterCategory.LabelWriter:
                        printers.Add(new LabelWriterPrinter(printer));
                        break;
                    case PrinterCategory.Tape:
                        printers.Add(new TapePrinter(printer));
                        break;
                    case PrinterCategory.DZ:
                        printers.Add(new DZPrinter(printer));
                        break;
                }
            }

            return printers;
        }

        public bool DoesPrinterMatchCategories(InstalledPrinter printer)
        {
            bool DoesMatchCategories = false;
            // HasFlag is true only when every bit of the printer's category is in the mask.
            // ContainsKey runs first, so an unknown driver gives false instead of
            // KeyNotFoundException. Example: with the default mask, a LabelWriter driver matches
            // and a DZ driver does not.
            if (PrinterInfoDictionary.Instance.ContainsKey(printer.DriverName) && Category.HasFlag(PrinterInfoDictionary.Instance[printer.DriverName].Category))
            {
                DoesMatchCategories = true;
            }

            return DoesMatchCategories;

        }

        protected List<InstalledPrinter> RetrieveInstalledPrinters()
    {
            List<InstalledPrinter> installedPrinters = PrintingSupportGateway.GetPrinters();

            List<InstalledPrinter> matchingInstalledPrinters = new List<InstalledPrinter>();
            foreach (InstalledPrinter printer in installedPrinters)
            {
                if (DoesPrinterMatchCategories(printer))
                {
                    matchingInstalledPrinters.Add(printer);
                }
            }

            return matchingInstalledPrinters;
        }

        public IEnumerator<Printer> GetEnumerator()
        {
            return AllPrinters.GetEnumerator();
        }

        [NoCoverage]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Printer this[string printerName]
        {
            get
            {
                // Matches the name exactly and case-sensitively over AllPrinters, so the first
                // lookup triggers Init.
                var printers = FP.Find(this, (Printer p) => p.Name == printerName);
                return printers.First;
            }
        }

        public SpoolerMonitorGateway CreateSpoolerMonitor()
        {
            List<InstalledPrinter> installedPrinters = RetrieveInstalledPrinters();
            // Each call creates a new monitor and overwrites the field, which therefore holds only
            // the latest one.
            _spoolerMonitor = new SpoolerMonitorGateway();
            _spoolerMonitor.SetPrinters(installedPrinters);
            return _spoolerMonitor;
        }

        public SpoolerMonitorGateway CreateOfficePrinterSpoolerMonitor()
        {
            // The complement of RetrieveInstalledPrinters: printers with unknown drivers, or with
            // categories outside the mask.
            List<InstalledPrinter> installedPrinters = PrintingSupportGateway.GetPrinters();

            List<InstalledPrinter> notMatchingInstalledPrinters = new List<InstalledPrinter>();
            foreach (InstalledPrinter printer in installedPrinters)
            {
                if (!DoesPrinterMatchCategories(printer))
                {
                    notMatchingInstalledPrinters.Add(printer);
                }
            }
            _spoolerMonitor = new SpoolerMonitorGateway();
            _spoolerMonitor.SetPrinters(notMatchingInstalledPrinters);
            return _spoolerMonitor;
        }
    }

    public class DZPrinters : Printers
    {
        public DZPrinters()
        {
            // Replaces the default mask that the base constructor, which runs first, has set.
            Category = PrinterCategory.DZ;
        }
    }

    public class RollPrinters : Printers
    {
        public RollPrinters()
        {
            Category = PrinterCategory.LabelWriter;
        }
    }

    public class TapePrinters : Printers
    {
        public TapePrinters()
        {
            Category = PrinterCategory.Tape;
        }
    }
}
