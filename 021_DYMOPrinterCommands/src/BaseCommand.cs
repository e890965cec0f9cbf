using System;
using System.Threading.Tasks;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Base command.
    /// </summary>
    /// <typeparam name="TResult">Type of result.</typeparam>
    public abstract class BaseCommand<TResult>
    {
        /// <summary>
        /// Escape byte offset in the command response.
        /// </summary>
        protected const int EscapeOffset = 0;
        /// <summary>
        /// Escape byte length.
        /// </summary>
        protected const int EscapeSize = 1;
        /// <summary>
        /// Protocol byte offset in the command response.
        /// </summary>
        protected const int ProtocolOffset = 1;
        /// <summary>
        /// Protocol byte length.
        /// </summary>
        protected const int ProtocolSize = 1;

        /// <summary>
        /// Determines if command needs exclusive access while executing.
        /// </summary>
        public abstract bool RequiresLock { get; }

        /// <summary>
        /// Gets all bytes in command request.
        /// </summary>
        /// <returns>Command bytes.</returns>
        public abstract byte[] GetRequestBytes();
        /// <summary>
        /// Gets length of response bytes.
        /// </summary>
        /// <returns>Length of response.</returns>
        public abstract int GetResponseLength();
        /// <summary>
        /// Gets instance of command result from result bytes.
        /// </summary>
        /// <param name="resultBytes">Result bytes to parse for command result.</param>
        /// <returns>Instance of command result.</returns>
        public abstract ICommandResult<TResult> GetResult(byte[] resultBytes);
        /// <summary>
        /// Sends command using command processor.
        /// </summary>
        /// <param name="processor">Processor to use for sending command.</param>
        /// <returns>Result from command execution.</returns>
        public virtual async Task<ICommandResult<TResult>> SendCommand(CommandProcessor processor)
        {
            // Only timeouts are translated here; any other exception from the processor reaches
            // the caller unchanged.
            try
            {
                return await processor.ProcessCommand(this);
            }
            catch (TimeoutException ex)
            {
                // The timeout is kept as the inner exception, so callers can catch one printer
                // exception type and still see the original cause.
                throw new DYMOPrinterCommandException(DYMOPrinterCommandException.ERROR_CODE_READ_TIMEOUT, ex.Message, ex);
            }
        }
        /// <summary>
        /// Returns command as a string.
        /// </summary>
        /// <returns>Command as a string.</returns>
        public override string ToString()
        {
            // Uses the runtime type, so every subclass reports its own name without overriding
            // this.
            return GetType().Name;
        }
    }
}
