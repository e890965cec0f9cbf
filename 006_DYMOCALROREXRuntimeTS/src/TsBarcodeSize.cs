/*
 * Sizes are non-contiguous, small 3, medium 5, large 6, and are saved numerically.
 */
namespace DYMO.CALROREX.Runtime.TS
{
    public enum TsBarcodeSize
    {
        small = 3,
        medium = 5,
        large = 6
    }
}
