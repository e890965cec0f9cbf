/*
 * Base for control-command results, exposing the six-byte header size for parsing.
 */
namespace DYMO.PrinterCommands {
    public abstract class ControlCommandResult<TResult> : CommandResult<TResult> {
        protected int HeaderSize => ControlCommandConstants.HeaderSize;
    }
}
