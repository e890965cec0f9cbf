/*
 * Runs label printing off the caller's thread, with one blocking queue and one background worker
 * thread per printer name, so jobs for the same printer print one at a time in the order added
 * while different printers print in parallel. AddPrintJob records the caller's culture and hands a
 * job to the queue that GetQueue creates on first use. Each worker takes jobs as they arrive,
 * prints them and passes any exception to that job's handler. Shutdown cancels the one token every
 * worker shares, which ends each worker's loop. HasOutstandingJobs reports whether any queue still
 * has waiting or running work.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    internal class BackgroundPrinting
    {
        /// <summary>
        /// Holds everything a worker needs to print one label, including the culture of the thread
        /// that queued it.
        /// </summary>
        private class PrintJob
        {
            public readonly Printer Printer;
            public readonly LabelPrintParams PrintParams;
            public readonly Label Label;
            public readonly CultureInfo Culture;
            public readonly LabelTemplateUtils.PrintingExceptionHandler ErrorHandler;

            internal PrintJob(Printer printer,
                              LabelPrintParams printParams,
                              Label label,
                              CultureInfo culture,
                              LabelTemplateUtils.PrintingExceptionHandler errorHandler)
            {
                Printer = printer;
                PrintParams = printParams;
                Label = label;
                Culture = culture;
                ErrorHandler = errorHandler;
            }
        }

        private class PrinterQueue
        {
            private BlockingCollection<PrintJob> _jobs;
            private Thread _workerThread;
            /// <summary>
            /// True while a job taken off _jobs is being handled, so HasOutstandingJobs still
            /// counts a job that _jobs no longer holds.
            /// </summary>
            private bool _jobInProgress;

            internal PrinterQueue(CancellationToken cancel)
            {
                _jobs = new BlockingCollection<PrintJob>();
                _workerThread = new Thread(WorkerProc);
                // A background thread does not keep the process alive when the foreground threads
                // end.
                _workerThread.IsBackground = true;
                _workerThread.Start(cancel);
            }

            private void WorkerProc(object param)
            {
                try
                {
                    var cancel = (CancellationToken) param;
                    // GetConsumingEnumerable blocks until a job arrives, and throws
                    // OperationCanceledException once the token is cancelled, which ends the
                    // thread through the catch below.
                    foreach (var job in _jobs.GetConsumingEnumerable(cancel))
                        DoPrintjob(job, cancel);
                }
                catch (OperationCanceledException)
                {
                    // exit
                }
            }

            private void DoPrintjob(PrintJob job, CancellationToken cancel)
            {
                try
                {
                    // The culture is set again for each job because one worker thread serves jobs
                    // queued from different threads; if setting it fails, the job still prints
                    // with whatever culture the thread has.
                    Thread.CurrentThread.CurrentCulture = job.Culture;
                }
                catch (Exception)
                {
                    Trace.TraceWarning("Cannot set current culture '{0}' on the printing thread.",
                                       job.Culture.Name);
                }
                try
                {
                    _jobInProgress = true;
                    // Checked after the flag is set, so a job taken just before Shutdown is
                    // dropped without printing.
                    if (cancel.IsCancellationRequested)
                        return;
                    // run the job
                    job.Label.Print(job.Printer, job.PrintParams, true);
                }
                catch (Exception ex)
                {
                    // The handler runs on this worker thread, and the loop goes on to the next job
                    // afterwards.
                    job.ErrorHandler(ex);
                }
                finally
                {
                    _jobInProgress = false;
                }
            }

            internal void Join()
            {
                _workerThread.Join();
            }

            internal void AddJob(PrintJob job)
            {
                _jobs.Add(job);
            }

            internal int JobsCount
            {
                get { return _jobs.Count; }
            }

            internal bool JobInProgress
            {
                get { return _jobInProgress; }
            }

            /// <summary>
            /// Drains waiting jobs with a one-millisecond TryTake until none is left; a job already
            /// being printed is not affected.
            /// </summary>
            internal void Clear()
            {
                PrintJob job;
                while (_jobs.TryTake(out job, 1))
                {
                    // empty
                }
            }
        }

        /// <summary>
        /// One token source for all queues, so a single Cancel stops every worker.
        /// </summary>
        private static CancellationTokenSource _cancel = new CancellationTokenSource();
        /// <summary>
        /// Keyed by printer name, so jobs for printers with the same name share one worker and
        /// print in order.
        /// </summary>
        private static Dictionary<string, PrinterQueue> _queues = new Dictionary<string, PrinterQueue>();
        private static object _queueLock = new object();

        private static PrinterQueue GetQueue(string printerName)
        {
            // Creation and lookup are locked so two callers for a new printer name cannot both
            // start a worker thread, and no read meets another caller's insertion.
            lock (_queueLock)
            {
                if (!_queues.ContainsKey(printerName))
                    _queues[printerName] = new PrinterQueue(_cancel.Token);

                return _queues[printerName];
            }
        }

        internal static void Shutdown()
        {
            _cancel.Cancel();
        }

        internal static void AddPrintJob(Printer printer,
                                         LabelPrintParams printParams,
                                         Label label,
                                         LabelTemplateUtils.PrintingExceptionHandler errorHandler)
        {
            // The culture is read here, on the caller's thread, before the job moves to the
            // worker.
            GetQueue(printer.Name).AddJob(new PrintJob(printer, printParams, label, Thread.CurrentThread.CurrentCulture,
                                                       errorHandler));
        }

        internal static bool HasOutstandingJobs
        {
            // The lock keeps GetQueue from adding a queue while the values are enumerated.
            get { lock (_queueLock) return _queues.Values.Any(q => (q.JobsCount > 0 || q.JobInProgress)); }
        }
    }
}
