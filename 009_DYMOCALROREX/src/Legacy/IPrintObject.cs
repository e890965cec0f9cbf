using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.Legacy
{
    // One object record of a legacy .lwl file (TLineObj, TTextObj, ...): its common header and its conversion to a label object.
    public interface IPrintObject
    {
        TPrintObject PrintObject { get; }
        LabelObject Convert();
    }

    // Pascal enums of the .lwl records, stored as their ordinal.
    public enum TLineOrient : byte { loHorizontal, loVertical }

    public enum TDisplayMode { dmFIX360, dmFIX360_REV, dmFIT360, dmFIT360_REV }
}
