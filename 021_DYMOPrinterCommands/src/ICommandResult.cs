/*
 * Result of a sent command: its round-trip time, the raw reply, and the value that
 * ParseResultBytes fills in.
 */
using System;

namespace DYMO.PrinterCommands
{
    public interface ICommandResult<out T>
    {
        TimeSpan RTT { get; set; }
        byte[] RawResponse { get; set; }
        T Result { get; }
        void ParseResultBytes(byte[] rawBytes);
    }
}
