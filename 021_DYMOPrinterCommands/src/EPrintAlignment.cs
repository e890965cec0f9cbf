/*
 * Marked Flags, and the values combine: ExcludeTop 0x03 is Center | Bottom, and ExcludeCenter 0x06
 * is Bottom | Top.
 */
using System;

namespace DYMO.PrinterCommands
{
    [Flags]
    public enum EPrintAlignment
    {
        Center = 0x01,
        Bottom = 0x02,
        ExcludeTop = 0x03,
        Top = 0x04,
        ExcludeBottom = 0x05,
        ExcludeCenter = 0x06
    }
}
