using DYMO.LabelAPI.PortablePrinterDriver;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI.BLE {
    static class TransportProtocolHelper {
        #region Fields

        const int CHUNK_SIZE = 200;
        const int MAGIC_NUMBER_BYTES = 2;

        #endregion

        #region Public methods

        public static byte[][] WrapInProtocol(byte[] data, bool useExtendedCount) {

            // First element is the 9-byte announcement; data chunks follow in order.
            var chunks = new List<byte[]>();

            // high byte means extra 0xFF chunk is added to parcel
            // for confirmation that transfer was completed
            var highByte = useExtendedCount ? 2 : 1;

            // Add the initial packet (announcement)
            var buffer = new byte[9];
            buffer[0] = 0xFF;
            buffer[1] = (byte)(useExtendedCount ? 0xf2 : 0xf0);
            buffer[2] = 0x12;
            buffer[3] = 0x34;
            // Bytes 4-7 carry the data length in the platform's byte order, little-endian on
            // common hardware.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(data.Length), 0, buffer, 4, 4);
            // Checksum is the low byte of the sum of bytes 0-7; byte 8 is still zero during the
            // sum.
            buffer[8] = System.BitConverter.GetBytes(buffer.Sum(System.Convert.ToInt32)).First();
            chunks.Add(buffer);

            //split the data in chunks
            for (var offset = 0; offset < data.Length; offset += CHUNK_SIZE) {
                // 200 bytes data + 1 byte sequence number (+1 byte for high 0 sequence number in new transport protocol)
                var bufferSize = CHUNK_SIZE + highByte;

                // last block that is less than 200
                // and only magic number at the end
                // we have to check if this is the last chunk
                bool IsLastChunk = (data.Length - offset) <= CHUNK_SIZE;
                // The last chunk holds only the remaining bytes plus the two-byte trailer; 450
                // bytes give chunks of 200, 200 and 50+2 data/trailer bytes.
                if (IsLastChunk) {
                    bufferSize = (data.Length - offset) + highByte + MAGIC_NUMBER_BYTES;
                }

                // Sequence numbers skip 27: offsets 0..5200 give 0..26, the next chunk gets 28.
                var seqNum = offset / CHUNK_SIZE;
                if (seqNum > 26) {
                    seqNum++;
                }

                var chunk = new byte[bufferSize];
                if (useExtendedCount) {
                    // Extended mode writes a two-byte little-endian sequence number; otherwise one
                    // byte, which wraps after 255.
                    System.Buffer.BlockCopy(seqNum.AsInt16LE().ToArray(), 0, chunk, 0, highByte);
                } else {
                    chunk[0] = (byte)seqNum;
                }
                // The trailer bytes are excluded from the copy length so they are written
                // afterwards, not copied from data.
                System.Buffer.BlockCopy(data, offset, chunk, highByte, bufferSize - highByte - /*magic number*/(IsLastChunk ? 2 : 0));

                if (IsLastChunk) {
                    chunk[chunk.Length - 2] = 0x12;
                    chunk[chunk.Length - 1] = 0x34;
                }

                chunks.Add(chunk);
            }

            return chunks.ToArray();
        }

        #endregion
    }
}
