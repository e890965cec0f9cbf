/*
 * 16-bit product id codes. Debug output names an id through this enum, and PrinterVersionLw5 casts
 * a parsed id to it before checking the model.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum PID : ushort
    {
        Undefined = 0x000,
        LabelWriter550 = 0x0028,
        LabelWriter550Turbo = 0x0029,
        LabelWriter5XL = 0x002A,

        LabelWriter550TwinTurbo = 0x002B,
        LabelWriter550TwinPro = 0x002C,

        LabelWriter5XLPro = 0x002D,


        LabelManager640 = 0x1010,
    }
}
