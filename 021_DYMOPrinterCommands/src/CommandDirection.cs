/*
 * Type byte placed in update-protocol frame headers; value 2 is unused.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum CommandDirection : byte
    {
        Read = 0x00,
        Write = 0x01,
        Control = 0x03
    }
}
