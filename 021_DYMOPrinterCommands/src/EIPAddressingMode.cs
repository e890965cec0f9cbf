/*
 * IP version selection: IPv4 only, IPv6 only, or both.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum EIPAddressingMode
    {
        IPv4 = 0x00,
        IPv6 = 0x01,
        Both = 0x02
    }
}
