namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Command response for command that was empty.
    /// </summary>
    public sealed class EmptyCommandResult<T> : CommandResult<T>
    {
        /// <summary>
        /// The constructor is private, so instances come only from New.
        /// </summary>
        private EmptyCommandResult()
        {
        }

        /// <summary>
        /// Gets a new instance of an <see cref="EmptyCommandResult{T}" /> class.
        /// </summary>
        /// <returns>Instance of an empty command response.</returns>
        public static EmptyCommandResult<T> New()
        {
            return new EmptyCommandResult<T>();
        }

        /// <summary>
        /// Parses result bytes.
        /// </summary>
        /// <param name="rawBytes">Bytes to parse.</param>
        public override void ParseResultBytes(byte[] rawBytes)
        {
        }
    }
}
