/*
 * COM-visible dispatch wrapper for a framework DZ printer: the base Printer wrapper receives the
 * same object, while this class keeps its own typed reference so the auto-cut query can be
 * forwarded to it.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com {

    [Guid("495B3810-5B4E-4DD0-A4C4-934CECFF62F9")]
    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.DZPrinter))]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class DZPrinter: Printer, IDZPrinter {

        private readonly DYMO.Label.Framework.DZPrinter _dzPrinter;

        internal DZPrinter(DYMO.Label.Framework.DZPrinter dzPrinter)
            : base(dzPrinter) {
            _dzPrinter = dzPrinter;
        }

        #region IDZPrinter Members

        public string PrinterType {
            // Constant value that never depends on the wrapped printer.
            get { return "DZ"; }
        }

        public bool IsAutoCutSupported {
            get { return _dzPrinter.IsAutoCutSupported; }
        }

        #endregion
    }

}
