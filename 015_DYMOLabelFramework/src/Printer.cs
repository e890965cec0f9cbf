/*
 * Wraps the runtime's printers in framework objects and finds them by name. Printers turns each
 * runtime printer into a wrapper through WrapperFactory, which picks the class whose WrappedType
 * attribute matches the printer's runtime class or its nearest base class. Each wrapper reads its
 * properties live from the runtime printer it holds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.Label.Framework
{
    /// <summary>
    /// A printer: the framework face of a runtime printer.
    /// </summary>
    internal abstract class Printer : IPrinter
    {
        private readonly CALROREX.Runtime.Printer _printer;

        internal CALROREX.Runtime.Printer RuntimePrinter { get { return _printer; } }

        protected Printer(CALROREX.Runtime.Printer printer)
        {
            _printer = printer;
        }

        public string Name { get { return _printer.Name; } }

        /// <summary>
        /// The model name is the runtime printer's driver name.
        /// </summary>
        public string ModelName { get { return _printer.DriverName; } }

        public bool IsConnected { get { return _printer.IsConnected; } }

        public bool IsLocal { get { return _printer.IsLocal; } }
    }

    /// <summary>
    /// WrapperFactory finds this class by this attribute and calls the internal constructor below,
    /// whose single parameter must accept the runtime printer's type.
    /// </summary>
    [WrappedType(typeof(CALROREX.Runtime.LabelWriterPrinter))]
    internal class LabelWriterPrinter : Printer, ILabelWriterPrinter
    {
        private readonly CALROREX.Runtime.LabelWriterPrinter _labelWriterPrinter;

        internal LabelWriterPrinter(CALROREX.Runtime.LabelWriterPrinter labelWriterPrinter)
            : base(labelWriterPrinter)
        {
            // Kept as the subclass type so IsTwinTurbo can read roll switching without a cast.
            _labelWriterPrinter = labelWriterPrinter;
        }

        /// <summary>
        /// A twin turbo printer holds two rolls and switches between them.
        /// </summary>
        public bool IsTwinTurbo { get { return _labelWriterPrinter.IsRollSwitchingSupported; } }
    }

    /// <summary>
    /// The printers of the runtime, each wrapped once when the collection is made.
    /// </summary>
    public class Printers : IPrinters
    {
        private readonly List<Printer> _printers;

        internal Printers()
            : this(new CALROREX.Runtime.Printers())
        {
        }

        internal Printers(IEnumerable<CALROREX.Runtime.Printer> printers)
        {
            // Every printer is wrapped here, at construction. A runtime printer with no matching
            // wrapper class makes this constructor throw NotSupportedException.
            _printers = printers.Select(p => WrapperFactory<Printer>.Create(p)).ToList();
        }

        /// <summary>
        /// Null when no printer has that name.
        /// </summary>
        public IPrinter this[string printerName]
        {
            get { return GetPrinterByName(printerName); }
        }

        internal Printer GetPrinterByName(string printerName)
        {
            // Exact, case-sensitive match; with duplicate names the first one listed wins.
            return _printers.FirstOrDefault(p => p.Name == printerName);
        }

        public bool Contains(string printerName)
        {
            return GetPrinterByName(printerName) != null;
        }

        public IEnumerator<IPrinter> GetEnumerator()
        {
            return _printers.Cast<IPrinter>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
