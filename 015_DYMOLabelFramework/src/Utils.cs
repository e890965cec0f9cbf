/*
 * Checks that interface arguments are this framework's own classes and unwraps their runtime
 * objects. Each failed check writes a trace error with the stack trace before it throws.
 * CreateLabelPrintParams uses a visitor: printer.Visit calls the Visit method for the printer's
 * kind, which picks the matching PrintParams subclass and builds the runtime parameters. The
 * caller then reads Result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DYMO.CALROREX.Runtime;
using DYMO.Common;

namespace DYMO.Label.Framework
{
    /// <summary>
    /// Argument checks and conversions of the framework types into the runtime ones.
    /// </summary>
    internal static class Utils
    {
        internal static void CheckParamForNull(object param, string paramName)
        {
            if (param == null)
            {
                Trace.TraceError("Utils.CheckParamForNull(): '{0}' is null: {1}", paramName, Environment.StackTrace);
                throw new ArgumentNullException(paramName);
            }
        }

        internal static void CheckStringForNull(string param, string paramName)
        {
            // An empty string also throws ArgumentNullException, not ArgumentException.
            if (string.IsNullOrEmpty(param))
            {
                Trace.TraceError("Utils.CheckStringForNull(): '{0}' is null or empty: {1}", paramName, Environment.StackTrace);
                throw new ArgumentNullException(paramName);
            }
        }

        internal static CALROREX.Runtime.Printer VerifyPrinter(IPrinter printer)
        {
            // A null printer fails this cast too, so it throws ArgumentException rather than
            // ArgumentNullException.
            var frameworkPrinter = printer as Printer;
            if (frameworkPrinter == null)
            {
                Trace.TraceError("Utils.VerifyPrinter(): unsupported printer class '{0}': {1}", printer == null ? null : printer.GetType(), Environment.StackTrace);
                throw new ArgumentException(Strings.UnsupportedPrinterClass, "printer");
            }
            return frameworkPrinter.RuntimePrinter;
        }

        internal static Label VerifyLabel(ILabel label)
        {
            var frameworkLabel = label as Label;
            if (frameworkLabel == null)
            {
                Trace.TraceError("Utils.VerifyLabel(): unsupported label class '{0}': {1}", label.GetType(), Environment.StackTrace);
                throw new ArgumentException(Strings.UnsupportedLabelClass, "label");
            }
            return frameworkLabel;
        }

        internal static LabelObject VerifyLabelObject(ILabelObject labelObject)
        {
            // Unlike the other Verify methods, null passes through as null.
            if (labelObject == null)
                return null;
            var frameworkObject = labelObject as LabelObject;
            if (frameworkObject == null)
            {
                Trace.TraceError("Utils.VerifyLabelObject(): unsupported label object class '{0}': {1}", labelObject.GetType(), Environment.StackTrace);
                throw new ArgumentException(Strings.UnsupportedLabelObjectClass, "labelObject");
            }
            return frameworkObject;
        }

        internal static CellLayoutManager.Cell VerifyContinuousLabelCell2(IContinuousLabelCell cell)
        {
            var frameworkCell = cell as ContinuousLabelCell;
            if (frameworkCell == null)
            {
                Trace.TraceError("Utils.VerifyContinuousLabelCell2(): unsupported cell class '{0}': {1}", cell == null ? null : cell.GetType(), Environment.StackTrace);
                throw new ArgumentException(Strings.UnsupportedContinuousLabelCellClass, "cell");
            }
            return frameworkCell.RuntimeCell;
        }

        /// <summary>
        /// Runtime print parameters for the printer's kind: LabelWriter parameters for a LabelWriter,
        /// tape parameters for a tape or DZ printer. No parameters means the defaults of that kind.
        /// </summary>
        internal static LabelPrintParams CreateLabelPrintParams(CALROREX.Runtime.Label label, CALROREX.Runtime.Printer printer,
            IPrintParams printParams, IEnumerable<ITextRecord> textSet)
        {
            // Null is allowed; a non-null value must derive from PrintParams.
            if (printParams != null && !(printParams is PrintParams))
            {
                Trace.TraceError("Utils.CreateLabelPrintParams(): invalid print params class '{0}': {1}", printParams.GetType(), Environment.StackTrace);
                throw new ArgumentException(Strings.InvalidPrintParamsClass, "printParams");
            }
            var visitor = new PrintParamsVisitor(printParams, textSet);
            printer.Visit(visitor);
            // Result is only set inside a Visit method, so it stays null if none ran.
            return visitor.Result;
        }

        private class PrintParamsVisitor : IPrinterVisitor
        {
            private readonly IPrintParams _printParams;
            private readonly IEnumerable<ITextRecord> _textSet;

            internal LabelPrintParams Result;

            internal PrintParamsVisitor(IPrintParams printParams, IEnumerable<ITextRecord> textSet)
            {
                _printParams = printParams;
                _textSet = textSet;
            }

            private T Params<T>() where T : PrintParams, new()
            {
                // With no parameters, a new default object of the required kind is used; a
                // LabelWriter printer, for example, gets Copies 1 and PrintQuality Text.
                if (_printParams == null)
                    return new T();
                var result = _printParams as T;
                // For example, TapePrintParams given for a LabelWriter printer fails this cast and
                // throws.
                if (result == null)
                {
                    Trace.TraceError("Utils.CreateLabelPrintParams(): '{0}' do not match the printer: {1}", _printParams.GetType(), Environment.StackTrace);
                    throw new ArgumentException(Strings.PrinterAndPrintParamsDoNotMatch, "printParams");
                }
                return result;
            }

            private System.Windows.FlowDirection FlowDirection(PrintParams p)
            {
                // The cast keeps the numeric value, so the two enums' members must line up by
                // number.
                return (System.Windows.FlowDirection)p.FlowDirection;
            }

            public void VisitLabelWriterPrinter(CALROREX.Runtime.LabelWriterPrinter printer)
            {
                var p = Params<LabelWriterPrintParams>();
                Result = new CALROREX.Runtime.LabelWriterPrintParams("", p.Copies, _textSet, p.JobTitle, FlowDirection(p), p.TwinTurboRoll, p.PrintQuality);
            }

            public void VisitTapePrinter(CALROREX.Runtime.TapePrinter printer)
            {
                var p = Params<TapePrintParams>();
                // The tape colour is fixed at BlackOnWhite, since these parameters have no colour
                // setting.
                Result = new CALROREX.Runtime.TapePrintParams("", p.Copies, _textSet, p.JobTitle, FlowDirection(p), p.Alignment, p.CutMode, TapeCasetteColor.BlackOnWhite);
            }

            public void VisitDZPrinter(CALROREX.Runtime.DZPrinter printer)
            {
                var p = Params<TapePrintParams>();
                // DZ printers reuse TapePrintParams, and their colour is fixed the same way.
                Result = new DZPrintParams("", p.Copies, _textSet, p.JobTitle, FlowDirection(p), p.Alignment, p.CutMode, TapeCasetteColor.BlackOnWhite, false, false);
            }
        }

        /// <summary>
        /// The styled text with line lineNo (from 0) set in the given font.
        /// </summary>
        internal static CALROREX.Runtime.StyledText SetLineFont(CALROREX.Runtime.StyledText styledText, int lineNo, IFontInfo fontInfo)
        {
            // There is one style per line, so lineNo must lie between 0 and count − 1, or the list
            // indexer throws ArgumentOutOfRangeException. For example, with 3 lines and lineNo 1,
            // only the second line's font changes and its text colour is kept.
            var textStyles = DymoTextBlock.TextStylesByLine(styledText).ToList();
            textStyles[lineNo] = new TextStyle(FontInfo.ToFontInfo(fontInfo), textStyles[lineNo].TextColor);
            // The text is rebuilt from the same string with the updated list of line styles.
            return DymoTextBlock.ApplyTextStyles(textStyles, styledText.String, textStyles[0]);
        }

        internal static int GetLinesCount(string text)
        {
            return Tools.SeparateStringToLines(text).Count;
        }
    }
}
