/*
 * Pairs a PrintServer with a PrintQueue and ties their lifetime to one disposable object. The
 * constructor used decides ownership: the queue is disposed here only when this class created it
 * from a name, but the server is disposed in both cases. Dispose(true) does its work at most once,
 * and the finalizer path frees nothing managed and only marks the object disposed.
 */
namespace DYMO.CALROREX.Runtime
{
    using System;
    using System.Printing;

    public class CalrorexPrintQueue : IDisposable
    {
        public PrintServer PrintServer { get { return _printServer; } }
        public PrintQueue PrintQueue { get { return _printQueue; } }

        internal CalrorexPrintQueue(PrintServer printServer, PrintQueue printQueue)
        {
            _printServer = printServer;
            _printQueue = printQueue;
            // The caller supplied this queue, so Dispose leaves it alone; the server is still
            // disposed.
            _ownQueue = false;
        }

        internal CalrorexPrintQueue(PrintServer printServer, string printQueueName)
        {
            _printServer = printServer;
            _printQueue = new PrintQueue(_printServer, printQueueName);
            _ownQueue = true;
        }

        ~CalrorexPrintQueue()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Guards against repeated Dispose calls, so the server and an owned queue are disposed
            // only once.
            if (_disposed)
                return;

            if (disposing)
            {
                if (_ownQueue && _printQueue != null)
                {
                    _printQueue.Dispose();
                }

                if (_printServer != null)
                {
                    _printServer.Dispose();
                }
            }

            _disposed = true;
        }

        PrintServer _printServer;
        PrintQueue _printQueue;

        readonly bool _ownQueue;
        bool _disposed;
    }
}
