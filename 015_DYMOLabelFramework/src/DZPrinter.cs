/*
 * Internal DZ printer that wraps a runtime printer: it hands the printer to the base Printer and
 * keeps a typed reference to read auto-cut support from it.
 */
namespace DYMO.Label.Framework {
    [WrappedType(typeof(CALROREX.Runtime.DZPrinter))]
    internal class DZPrinter : Printer, IDZPrinter {

        private readonly DYMO.CALROREX.Runtime.DZPrinter _dzPrinter;

        internal DZPrinter(DYMO.CALROREX.Runtime.DZPrinter dzPrinter)
            : base(dzPrinter) {
            _dzPrinter = dzPrinter;
        }

        #region IDZPrinter Members

        public bool IsAutoCutSupported {
            get { return _dzPrinter.IsAutoCutSupported; }
        }

        #endregion
    }
}
