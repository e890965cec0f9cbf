using System;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Command result.
    /// </summary>
    /// <typeparam name="T">Type of result.</typeparam>
    public abstract class CommandResult<T> : ICommandResult<T>
    {
        /// <summary>
        /// Parses result bytes.
        /// </summary>
        /// <param name="rawBytes">Bytes to parse.</param>
        public abstract void ParseResultBytes(byte[] rawBytes);

        /// <summary>
        /// Round trip time.
        /// </summary>
        public TimeSpan RTT { get; set; }

        /// <summary>
        /// Raw response bytes.
        /// </summary>
        public byte[] RawResponse { get; set; }

        /// <summary>
        /// Parsed result as type <see cref="T" />.
        /// </summary>
        public T Result { get; protected set; }
    }
}
