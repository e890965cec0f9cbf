/*
 * Collects labels with their print settings and prints them as one job. Add stores a clone of each
 * label and then advances the caller's label counters. Print sends each stored copy to the printer
 * with settings tagged by this job, and disposes any print queue attached to the job. Once
 * printing has started, it ends the job through DYMOPrinting in a finally block.
 */
namespace DYMO.CALROREX.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using DYMO.Common;

    public class PrintJob
    {
        readonly Printer _printer;
        readonly List<Pair<Label, LabelPrintParams>> _labels;
        private CalrorexPrintQueue _printQueue;

        internal CalrorexPrintQueue PrintQueue
        {
            get { return _printQueue; }
            set { _printQueue = value; }
        }

        public PrintJob(Printer printer)
        {
            _printer = printer;
            _labels = new List<Pair<Label, LabelPrintParams>>();
        }

        public PrintJob(IDYMOPrinter printer)
        {
            // _printer is null when the argument is not a Printer.
            _printer = printer as Printer;
            _labels = new List<Pair<Label, LabelPrintParams>>();
        }

        public void Add(Label label, LabelPrintParams printParams)
        {
            // The clone is taken before UpdateCounters runs, so the queued copy keeps the counter
            // values it had when added. Later changes to the caller's label do not reach it.
            _labels.Add(new Pair<Label, LabelPrintParams>(label.Clone(), printParams));

            label.UpdateCounters(printParams);
        }

        public void Print()
        {
            // An empty job throws before the try block, so EndPrintJob is not called in that case.
            if (_labels.Count == 0)
            {
                throw new CalrorexRuntimeException(Strings.PrintJob_NoLabelsToPrint, ExceptionId.PrintJobNoLabelsToPrint);
            }

            try
            {
                foreach (Pair<Label, LabelPrintParams> pair in _labels)
                {
                    Label label = pair.First;
                    LabelPrintParams printParams = pair.Second;

                    // The result of SetPrintJob is used for this call only; the stored pair keeps
                    // its original params.
                    printParams = printParams.SetPrintJob(this);
                    label.Print(_printer, printParams, false);
                }

                // Reached only when every label printed; after an exception the queue stays
                // attached. Clearing the field keeps a repeated Print from disposing it twice.
                if (_printQueue != null)
                {
                    _printQueue.Dispose();
                    _printQueue = null;
                }
            }
            catch (CalrorexRuntimeException ex)
            {
                Trace.TraceWarning("PrintJob.Print(): failed: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));

                // ExceptionDuringPrinting is logged and swallowed, and the job ends normally; any
                // other CalrorexRuntimeException is rethrown.
                if (ex.ExceptionId != ExceptionId.ExceptionDuringPrinting)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("PrintJob.Print(): {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
                throw;
            }
            finally
            {
                DYMOPrinting.EndPrintJob();
            }
        }

    }
}
