/*
 * Computes an 11-bit check value over the 13 bytes from BinaryDataGenerator.GetBinary. Data bits
 * are shifted through a register seeded with 0x7FF, and GeneratorPolynomial is XORed in whenever
 * the register's top bit differs from the next data bit.
 */
using System.Runtime.CompilerServices;

namespace DYMO.LabelAPI.IMb
{
    internal static class FrameCheckSequenceGenerator
    {
        private const ushort GeneratorPolynomial = 0xF35;

        public static int Generate(byte[] bytes)
        {
            var frameCheckSequence = 0x7FF;
            var data = (ushort)(bytes[0] << 5);
            // Shifting byte 0 left by 5 and starting at bit 2 skips its top two bits. That gives
            // six bits from byte 0 plus eight from each of the other twelve bytes, 102 bits in
            // all.
            frameCheckSequence = ProcessByte(frameCheckSequence, data, 2);

            for (var i = 1; i < 13; i++)
            {
                data = (ushort)(bytes[i] << 3);
                frameCheckSequence = ProcessByte(frameCheckSequence, data, 0);
            }

            return frameCheckSequence;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int ProcessByte(int frameCheckSequence, ushort data, int startBit)
        {
            for (var bit = startBit; bit < 8; bit++)
            {
                if (((frameCheckSequence ^ data) & 1024) != 0)
                {
                    frameCheckSequence = (frameCheckSequence << 1) ^ GeneratorPolynomial;
                }
                else
                {
                    frameCheckSequence <<= 1;
                }

                // Keeps the register to 11 bits, in the range 0 to 2047.
                frameCheckSequence &= 2047;
                data <<= 1;
            }

            return frameCheckSequence;
        }
    }
}
