using System.IO;
using System.IO.Compression;

namespace Pdf417EncoderLibrary
{
    static class ZLibCompression
    {
        // @brief static public function for payload data compression
        // Compress InputBuf returning DEFLATE compressed content
        // @param InputBuf - the uncompressed input buffer
        // @return the compressed output buffer as byte array

        internal static byte[] Compress(byte[] InputBuf)
        {
            // setup memory stream:
            int nCompLength = InputBuf.Length;

            // The stream stays open after the DeflateStream closes (leaveOpen is true), so its
            // length and bytes can still be read.
            MemoryStream mstr = new MemoryStream();
            DeflateStream zlibOutStream =
                new DeflateStream(mstr, CompressionMode.Compress, true);

            // fill our memory stream with compressed input data:
            zlibOutStream.Write(InputBuf, 0, nCompLength);
            // close zlib writer so we do not invalidate our data in target buffer:
            zlibOutStream.Close();

            // setup compressed output byte array:
            int nDeflateSize = (int)mstr.Length;
            // The buffer holds 10 leading bytes, the DEFLATE data, then 8 trailing bytes left
            // zero; 100 deflated bytes give a 118-byte array.
            byte[] CompBuf = new byte[nDeflateSize + 18];
            // ZLIB header marker for DEFLATE compression
            CompBuf[8] = 0x78;
            CompBuf[9] = 0x9C;
            // Rewind is required because writing left the position at the end, and Read would
            // return nothing.
            mstr.Seek(0, SeekOrigin.Begin);
            // read DEFLATE-encoded mstr into CompBuf, offset 10
            mstr.Read(CompBuf, 10, nDeflateSize);
            // close memory stream
            mstr.Close();
            return CompBuf;
        }
    }
}
