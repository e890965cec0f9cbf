/*
 * The two kinds of dimension change: orientation and length.
 */
namespace DYMO.CALROREX.Runtime
{
    public enum DimensionChangeType
    {
        Orientation,
        Length,
    }
}
