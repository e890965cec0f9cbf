/*
 * Converts ten codewords into ten 13-bit characters by table lookup, then complements some
 * characters according to the frame check sequence. Both lookup tables are built lazily on first
 * use. One holds every 13-bit value with five set bits and the other every 13-bit value with two.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI.IMb
{
    internal static class CharacterGenerator
    {
        private static readonly Lazy<ushort[]> Table2Of13 = new Lazy<ushort[]>(() => InitializeNof13Table(2, 78));
        private static readonly Lazy<ushort[]> Table5Of13 = new Lazy<ushort[]>(() => InitializeNof13Table(5, 1287));

        /// <summary>
        /// Codewords below 1287 index the five-bit table directly. Larger ones are shifted down by
        /// 1287 into the two-bit table, so valid codewords run up to 1364.
        /// </summary>
        public static ushort[] Generate(IEnumerable<ushort> codewords) => codewords
            .Select(x => x < 1287 ? Table5Of13.Value[x] : Table2Of13.Value[x - 1287]).ToArray();

        private static int ReverseUnsignedShort(int input) 
        {
            var output = 0;

            for (var bitCount = 0; bitCount <= 15; bitCount++) 
            {
                output <<= 1;
                output |= input & 1;
                input >>= 1;
            }

            return output;
        }

        /// <summary>
        /// tableLength must equal the number of 13-bit values with n set bits: 1287 for five and 78
        /// for two. Each value is paired with its 13-bit reversal. Pairs fill from the front,
        /// smaller value first, while values equal to their own reversal fill from the back.
        /// </summary>
        private static ushort[] InitializeNof13Table(int n, int tableLength)
        {
            var resultTable = new ushort[tableLength];

            var forwardPointer = 0;
            var backwardPointer = tableLength - 1;

            for (ushort i = 0; i < (1 << 13); i++)
            {
                var counter = 0;

                for (var j = 0; j < 13; j++)
                {
                    counter += ((i >> j) & 1) == 0 ? 0 : 1;
                }

                if (counter != n)
                {
                    continue;
                }

                // Reversing all 16 bits and shifting right by 3 reverses the low 13 bits; for
                // example, 1 becomes 0x1000. A reversal smaller than i was already stored together
                // with its partner.
                var reverse = (ushort)(ReverseUnsignedShort(i) >> 3);

                if (reverse < i)
                {
                    continue;
                }

                if (i == reverse)
                {
                    resultTable[backwardPointer] = i;
                    backwardPointer--;
                }
                else
                {
                    resultTable[forwardPointer++] = i;
                    resultTable[forwardPointer++] = reverse;
                }
            }

            return resultTable;
        }

        public static void Update(ushort[] codewords, int fcs)
        {
            for (var i = 0; i <= 9; i++)
            {
                if ((fcs & (1 << i)) == 0)
                {
                    continue;
                }

                // For each set bit i among the low ten bits of fcs, character i is replaced by its
                // 13-bit complement, masked with 0x1FFF.
                codewords[i] = (ushort)(~codewords[i] & (ushort.MaxValue >> 3));
            }
        }
    }
}
