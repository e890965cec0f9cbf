/*
 * Declares an optional-value contract that pairs a presence flag with the value.
 */
namespace DYMO.CALROREX.Runtime
{
    public interface Option<T>
    {
        bool HasValue { get; }
        T Value { get; }
    }
}
