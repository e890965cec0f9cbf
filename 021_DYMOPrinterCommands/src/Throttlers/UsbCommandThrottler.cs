/*
 * Runs commands one at a time through a one-slot semaphore and keeps them at least 200 ms apart.
 * Wait takes the slot and sleeps out the rest of the gap since the last finished command.
 * FinishCommand stamps the time and frees the slot. Every Wait therefore needs a matching
 * FinishCommand, or later callers block forever.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DYMO.PrinterCommands.Throttlers {
    public class UsbCommandThrottler : CommandThrottler {
        private readonly TimeSpan _delayBetweenCbbCommand = TimeSpan.FromMilliseconds(200);
        /// <summary>
        /// MinValue makes the gap huge, so the first command is not delayed.
        /// </summary>
        private DateTime _lastCommandTime = DateTime.MinValue;
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        public override async Task Wait<TResult>(BaseCommand<TResult> command) {
            await _semaphoreSlim.WaitAsync();

            if (!IsThrottleableCommand(command)) {
                return;
            }

            var delta = DateTime.Now - _lastCommandTime;
            if (delta < _delayBetweenCbbCommand) {
                // A command finished 50 ms ago means a further 150 ms delay.
                await Task.Delay(_delayBetweenCbbCommand - delta);
            }
        }

        public override void FinishCommand<TResult>(BaseCommand<TResult> command) {
            if (!IsThrottleableCommand(command)) {
                return;
            }
            _lastCommandTime = DateTime.Now;
            _semaphoreSlim.Release();
        }

        private bool IsThrottleableCommand<TResult>(BaseCommand<TResult> command) {
			return true;
        }
    }
}
