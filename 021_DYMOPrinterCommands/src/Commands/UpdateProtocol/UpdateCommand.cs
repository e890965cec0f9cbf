using System;
using System.Collections.Generic;

namespace DYMO.PrinterCommands.Commands.UpdateProtocol
{
    /// <summary>
    /// Base for update-protocol commands framed by a 6-byte header: Esc R, a length byte, the
    /// direction byte and a little-endian object id. The parameterless GetRequestBytes always
    /// includes the header.
    /// </summary>
    public abstract class UpdateCommand<TResult> : BaseCommand<TResult>
    {
        public abstract CommandDirection CommandDirection { get; }
        public abstract ushort ObjectId { get; }
        
        public override byte[] GetRequestBytes()
        {
            return GetRequestBytes(true);
        }

        public abstract byte[] GetRequestBytes(bool withHeader);

        protected IEnumerable<byte> GetHeaderBytes(int payloadLen)
        {
            // Esc R
            yield return 0x1B;
            yield return 0x52;

            // Four header bytes plus the payload. For example, payload 0 gives 4, and payload 252
            // gives 256, which does not fit in a byte and is sent as 0x00. The iterator reads
            // CommandDirection and ObjectId only when it is enumerated.
            var frameLen = 4 + payloadLen;
            yield return (byte)(frameLen <= 0xFF ? frameLen : 0x00);
            
            // Type
            yield return (byte)CommandDirection;

            // Object Id
            yield return (byte)(ObjectId & 0xFF);
            // High byte second, so 0xF100 goes out as 00 F1.
            yield return (byte)((ObjectId >> 8) & 0xFF);
        }
    }
}
