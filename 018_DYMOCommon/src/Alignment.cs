/*
 * Names three alignment values; Center is the default zero value, followed by Left and Right.
 */
namespace DYMO.Common
{
    public enum Alignment
    {
        Center,
        Left,
        Right,
    }
}
