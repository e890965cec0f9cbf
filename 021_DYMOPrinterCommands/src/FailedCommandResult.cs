using System;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Command response for command that failed.
    /// </summary>
    public sealed class FailedCommandResult<T> : CommandResult<T>
    {
        /// <summary>
        /// Exception containing details about failure.
        /// </summary>
        private readonly Exception _ex;

        private FailedCommandResult(Exception ex)
        {
            // Only ToString reads this, so a null here makes ToString throw.
            _ex = ex;
        }

        /// <summary>
        /// Gets a new instance of a <see cref="FailedCommandResult{T}" /> class.
        /// </summary>
        /// <returns>Instance of an failed command response.</returns>
        public static FailedCommandResult<T> New(Exception ex)
        {
            return new FailedCommandResult<T>(ex);
        }

        /// <summary>
        /// Parses result bytes.
        /// </summary>
        /// <param name="rawBytes">Bytes to parse.</param>
        public override void ParseResultBytes(byte[] rawBytes)
        {
        }

        /// <summary>
        /// Returns command result exception as a string.
        /// </summary>
        /// <returns>Command result exception as a string.</returns>
        public override string ToString()
        {
            return _ex.ToString();
        }
    }
}
