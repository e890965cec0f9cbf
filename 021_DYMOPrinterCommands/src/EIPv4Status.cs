/*
 * IPv4 stack state: disabled, enabled, or in error.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum EIPv4Status
    {
        Disabled = 0x00,
        Enabled = 0x01,
        Error = 0x02
    }
}
