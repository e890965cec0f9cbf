/*
 * Computes the Adler-32 checksum of a byte range as two running sums, reduced modulo 65521 after
 * each block.
 */
using System;

namespace Pdf417EncoderLibrary
{
    static class Adler32
    {
        //
        //   Computes a Adler-32 checksum for a portion of an array.
        //
        internal static UInt32 Checksum(byte[] Buffer, int Pos, int Len)
        {
            UInt32 a = 1, b = 0;
            while (Len > 0)
            {
                // 5552 is the longest block for which b cannot overflow 32 bits before it is
                // reduced.
                int blen = Len > 5552 ? 5552 : Len;
                Len -= blen;
                while (--blen >= 0)
                {
                    a += (UInt32)Buffer[Pos++];
                    b += (UInt32)a;
                }
                a %= 65521;
                b %= 65521;
            }
            // b goes in the high 16 bits and a in the low 16 bits.
            return (b << 16) | a;
        }
    }
}
