/*
 * Label border styles; none comes first, so it is the default zero value.
 */
namespace DYMO.CALROREX.Runtime.TS
{
    public enum TsBorderType { none, Single, Dashed, Thick, Double, Rounded }
}
