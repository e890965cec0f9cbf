/*
 * Builds an ESC W framed command. Bytes 0–5 hold ESC, 'W', MessageLength, ControlByte and a
 * two-byte ObjectID, and the subclass Payload is copied in from byte 6. Subclasses supply these
 * four values, and the base class supplies HeaderLength.
 */
using System;
using System.Diagnostics;

namespace DYMO.LabelAPI
{
  abstract class CommandSubProtocol : BaseCommand
  {
    private const byte ESC_CHAR = 0x1B;
    private const byte W_CHAR = 0x57;

    public abstract byte MessageLength { get; }
    public abstract byte ControlByte { get; }
    public abstract short ObjectID { get; }
    public abstract byte[] Payload { get; }

    public override byte[] GetRawCommandData()
    {
      // The payload copy at index 6 must fit inside this length, or Array.Copy throws.
      int bufferLength = (int)HeaderLength + MessageLength;
      Debug.Assert(bufferLength > 0);
      if (bufferLength <= 0)
        return null;

      byte[] rawDataBuffer = new byte[bufferLength];
      rawDataBuffer[0] = ESC_CHAR;
      rawDataBuffer[1] = W_CHAR;
      rawDataBuffer[2] = MessageLength;
      rawDataBuffer[3] = ControlByte;
      // BitConverter returns the bytes in host order, and the branch below puts the low byte at
      // index 4 on either host. For example, ObjectID 0x0130 gives byte 4 = 0x30 and byte 5 =
      // 0x01.
      byte[] objectIDconv = BitConverter.GetBytes(ObjectID);
      if (BitConverter.IsLittleEndian)   // printer expects the object ID in little-endian byte order
      {
        rawDataBuffer[4] = objectIDconv[0];
        rawDataBuffer[5] = objectIDconv[1];
      }
      else
      {
        rawDataBuffer[4] = objectIDconv[1];
        rawDataBuffer[5] = objectIDconv[0];
      }

      byte[] payload = Payload;
      Array.Copy(payload, 0, rawDataBuffer, 6, payload.Length);
      return rawDataBuffer;
    }
  }
}
