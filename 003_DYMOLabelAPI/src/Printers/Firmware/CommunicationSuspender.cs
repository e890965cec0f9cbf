/*
 * Pauses printer communication by deactivating it and returns a token whose DisposeAsync
 * reactivates it with Activate(false). With no communication object, both steps do nothing and
 * disposal completes at once. Callers must dispose the token to resume communication.
 */
using System;
using System.Threading.Tasks;
using DYMO.LabelAPI.Printers.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Printers.Firmware;

internal class CommunicationSuspender : ICommunicationSuspender
{
    private readonly IPrinterCommunication _printerCommunication;

    public CommunicationSuspender(IPrinterCommunication printerCommunication)
    {
        _printerCommunication = printerCommunication;
    }

    public IAsyncDisposable Suspend()
    {
        _printerCommunication?.Deactivate();

        return new SuspendToken(() => _printerCommunication?.Activate(false) ?? Task.CompletedTask);
    }

    private class SuspendToken : IAsyncDisposable
    {
        private readonly Func<Task> _dispose;

        public SuspendToken(Func<Task> dispose)
        {
            _dispose = dispose;
        }

        public async ValueTask DisposeAsync()
        {
            if (_dispose != null)
            {
                await _dispose();
            }

            GC.SuppressFinalize(this);
        }
    }
}
