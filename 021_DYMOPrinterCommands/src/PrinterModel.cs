/*
 * Internal model numbers, one for each named product id, with zero for unknown; PrinterVersionLw5
 * rejects ids that map to Unknown.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal enum PrinterModel
    {
        Unknown = 0,
        LabelWriter550 = 1,
        LabelWriter550Turbo = 2,
        LabelWriter5XL = 3,
        LabelWriter550TwinTurbo = 4,
        LabelWriter550TwinPro = 5,
        LabelWriter5XLPro = 6,
        LabelManager640 = 7
    }
}
