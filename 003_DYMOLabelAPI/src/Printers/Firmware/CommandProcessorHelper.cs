/*
 * Runs a command and returns null on an empty result or on any exception, so callers need only a
 * null check to detect failure.
 */
using System.Threading.Tasks;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Printers.Firmware;

public static class CommandProcessorHelper
{
    public static async Task<ICommandResult<TResult>> GetSilent<TResult>(this CommandProcessor commandProcessor, BaseCommand<TResult> command)
    {
        try
        {
            var result = await commandProcessor.ProcessCommand(command);
            if (result is EmptyCommandResult<TResult>)
            {
                return null;
            }

            return result;
        }
        catch
        {
            return null;
        }
    }
}
