/*
 * Active bay code, decoded from the low nibble of the status byte.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum EActiveBay
    {
        Left  = 0x00,
        Right = 0x01
    }
}
