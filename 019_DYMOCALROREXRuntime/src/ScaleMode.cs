/*
 * Enumerates scaling choices of none, fill or uniform, with fixed numbers.
 */
namespace DYMO.CALROREX.Runtime
{
    public enum ScaleMode
    {
        None = 0,
        Fill = 1,
        Uniform = 2,
    }
}
