/*
 * Splits the packed value into ten codewords with mixed bases and adjusts two of them using the
 * frame check sequence. ToStandardView labels a sequence with the letters A to J.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace DYMO.LabelAPI.IMb
{
    internal static class CodewordsGenerator
    {
        private static readonly IEnumerable<char> Names = new[]
            {'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J'};

        public static ushort[] Generate(BigInteger value)
        {
            // EnumerateCodewords yields the base-636 remainder first and the base-658 remainder
            // last. Reversing puts the base-658 value at index 0 and the base-636 value at index
            // 9.
            return EnumerateCodewords(value).Reverse().ToArray();
        }

        public static void Update(ushort[] value, int fcs)
        {
            // Doubles the last codeword. If bit 10 of fcs, the top bit of the 11-bit sequence, is
            // set, 0x293 is added to the first codeword.
            value[9] <<= 1;
            if ((fcs >> 10) != 0)
            {
                value[0] += 0x293;
            }
        }

        private static IEnumerable<ushort> EnumerateCodewords(BigInteger value)
        {
            yield return (ushort)(value % 636);
            value /= 636;
            for (var i = 2; i < 10; i++)
            {
                yield return (ushort)(value % 1365);
                value /= 1365;
            }

            yield return (ushort)(value % 658);
        }

        public static IDictionary<char, ushort> ToStandardView(IEnumerable<ushort> value)
        {
            var result = new Dictionary<char, ushort>();

            using var nameEnumerator = Names.GetEnumerator();
            using var valueEnumerator = value.GetEnumerator();
            // Pairing stops at the shorter sequence, so values beyond the tenth are ignored.
            while (nameEnumerator.MoveNext() && valueEnumerator.MoveNext())
            {
                result.Add(nameEnumerator.Current, valueEnumerator.Current);
            }

            return result;
        }
    }
}
