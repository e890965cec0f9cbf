/*
 * Text placement values: above is 0, below is 1, none is 2.
 */
namespace DYMO.CALROREX.Runtime.TS
{
    public enum TsBarcodeTextLayout
    {
        below = 1,
        above = 0,
        none = 2
    }
}
