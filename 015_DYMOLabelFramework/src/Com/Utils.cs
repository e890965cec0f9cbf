using System;
using System.Diagnostics;

namespace DYMO.Label.Framework.Com
{
    /// <summary>
    /// Internal utility functions.
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// Verifies <see cref="IPrinter"/> and returns internal <see cref="DYMO.Label.Framework.Printer"/> if supported.
        /// </summary>
        /// <param name="printer">The printer object.</param>
        /// <returns>Internal printer object or null if input printer param is null.</returns>
        /// <exception cref="T:ArgumentException"><paramref name="printer"/> is not of supported type.</exception>
        internal static DYMO.Label.Framework.Printer VerifyPrinter(IPrinter printer)
        {
            // A null argument is not an error here. It comes back as null, so callers that need a
            // printer must check for null themselves.
            if (printer == null)
                return null;

            // The as-cast lets any other IPrinter implementation reach the logged
            // ArgumentException instead of an InvalidCastException. Only the Com.Printer wrapper
            // yields a framework printer.
            Com.Printer comPrinter = printer as Com.Printer;
            if (comPrinter != null)
                return comPrinter.FrameworkPrinter;

            // The type name and stack are traced before throwing so the failing caller can be
            // found from the log.
            Trace.TraceError("Utils.VerifyPrinter: unsupported printer class '{0}': {1}", printer.GetType(),
                             Environment.StackTrace);
            throw new ArgumentException(Strings.UnsupportedPrinterClass, "printer");
        }

        /// <summary>
        /// Verifies a label and returns internal <see cref="DYMO.Label.Framework.Label"/> if supported.
        /// </summary>
        /// <param name="label">The label object.</param>
        /// <returns>Internal label object or null if input label param is null.</returns>
        /// <exception cref="T:ArgumentException"><paramref name="label"/> is not of supported type.</exception>
        internal static DYMO.Label.Framework.Label VerifyLabel(object label)
        {
            // Same rule as for printers: null maps to null, only Com.Label is unwrapped, and any
            // other object throws ArgumentException for "label".
            if (label == null)
                return null;

            Com.Label comLabel = label as Com.Label;
            if (comLabel != null)
                return comLabel.FrameworkLabel;

            Trace.TraceError("Utils.VerifyPrinter: unsupported label class '{0}': {1}", label.GetType(),
                             Environment.StackTrace);
            throw new ArgumentException(Strings.UnsupportedLabelClass, "label");
        }

        /// <summary>
        /// Verifies <see cref="ILabelObject"/> and returns internal <see cref="DYMO.Label.Framework.LabelObject"/> if supported.
        /// </summary>
        /// <param name="labelObject">The label object.</param>
        /// <returns>Internal label object or null if input label param is null.</returns>
        /// <exception cref="T:ArgumentException"><paramref name="labelObject"/> is not of supported type.</exception>
        internal static DYMO.Label.Framework.LabelObject VerifyLabelObject(ILabelObject labelObject)
        {
            // Same rule again: null passes through, and only Com.LabelObject yields its framework
            // object.
            if (labelObject == null)
                return null;

            Com.LabelObject comLabelObject = labelObject as Com.LabelObject;
            if (comLabelObject != null)
                return comLabelObject.FrameworkObject;

            Trace.TraceError("Utils.VerifyLabelObject: unsupported label object class '{0}': {1}",
                             labelObject.GetType(), Environment.StackTrace);
            throw new ArgumentException(Strings.UnsupportedLabelObjectClass, "labelObject");
        }

        /// <summary>
        /// Verifies <see cref="IContinuousLabelCell"/> and returns internal 
        /// <see cref="DYMO.Label.Framework.ContinuousLabelCell"/> if supported.
        /// </summary>
        /// <param name="cell">The continuous label cell object.</param>
        /// <returns>Internal cell object or null if input cell param is null.</returns>
        /// <exception cref="T:ArgumentException"><paramref name="cell"/> is not of supported type.</exception>
        internal static DYMO.Label.Framework.ContinuousLabelCell VerifyContinuousLabelCell(IContinuousLabelCell cell)
        {
            // Null passes through as null. Any IContinuousLabelCell other than
            // Com.ContinuousLabelCell is rejected.
            if (cell == null)
                return null;

            Com.ContinuousLabelCell comCell = cell as Com.ContinuousLabelCell;
            if (comCell != null)
                return comCell.Cell;

            Trace.TraceError("Utils.VerifyContinuousLabelCell: cell class '{0}': {1}",
                             cell.GetType(), Environment.StackTrace);
            throw new ArgumentException(Strings.UnsupportedContinuousLabelCellClass, "cell");
        }
    }
}
