/*
 * 16-bit vendor id codes, with zero meaning undefined.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum VID : ushort
    {
        Undefined = 0x000,
        DYMO = 0x0922,
    }
}
