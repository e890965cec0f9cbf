/*
 * Cross-process lock per printer name: a machine-wide named auto-reset event, created signaled, is
 * taken in the constructor and given back on Dispose, so only one holder at a time works with that
 * printer.
 */
using System;
using System.Threading;

namespace DYMO.LabelAPI.Windows.Printers.Usb
{
    public class Lw5xxPrinterSynchronizer : DYMO.LabelAPI.Printers.Usb.IPrinterSynchronizer
    {
        private const string BaseEventName = "Global\\DYMO.Lw5xxSync.";
        private readonly EventWaitHandle _eventWaitHandle;

        public Lw5xxPrinterSynchronizer(string printerName, TimeSpan timeout)
        {
            var eventName = $"{BaseEventName}{printerName}";

            _eventWaitHandle = new EventWaitHandle(true, EventResetMode.AutoReset, eventName, out var createdNew);
            if (!_eventWaitHandle.WaitOne(timeout))
            {
                _eventWaitHandle.Close(); //No need to keep handle if failed to acquire a lock 
                throw new DYMOPrinterException($"Unable to acquire '{eventName}' event");
            }
        }

        public void Dispose()
        {
            // Setting the auto-reset event lets one waiting constructor through.
            _eventWaitHandle.Set();
            _eventWaitHandle.Dispose();

            GC.SuppressFinalize(this);
        }
    }
}
