/*
 * Contract for sending a command and returning its parsed result asynchronously.
 */
using System.Threading.Tasks;

namespace DYMO.PrinterCommands {
    public abstract class CommandProcessor {
        public abstract Task<ICommandResult<TResult>> ProcessCommand<TResult>(BaseCommand<TResult> command);
    }
}
