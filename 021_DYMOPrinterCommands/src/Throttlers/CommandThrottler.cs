/*
 * Callers await Wait before sending a command and call FinishCommand once it completes.
 */
using System.Threading.Tasks;

namespace DYMO.PrinterCommands.Throttlers {
    public abstract class CommandThrottler {
        public abstract Task Wait<TResult>(BaseCommand<TResult> command);

        public abstract void FinishCommand<TResult>(BaseCommand<TResult> command);
    }
}
