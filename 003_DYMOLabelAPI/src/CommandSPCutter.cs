/*
 * Sub-protocol command that moves the cutter to a position, using object id 0x1007, control byte
 * 0x01, message length 6 and a 2-byte payload holding CutterPosition. No reply is read, so
 * GetResult returns an empty result.
 */
using System;
namespace DYMO.LabelAPI
{
	internal sealed class CommandSPCutter : CommandSubProtocol
	{
        const byte SP_MESSAGE_LEN = 6;
        const byte SP_CONTROL_BYTE = 0x01;
        const Int16 SP_OBJECT_ID = 0x1007;
        const byte SP_PAYLOAD_LEN = 2;

        public static CommandSPCutter CreateCommandSPCutter()
        {
            return new CommandSPCutter();
        }

        public CommandSPCutter()
        {
        }

        public static Int16 CutterPositionDown = 180;
        public static Int16 CutterPositionUp = 0;

        /// <summary>
        /// Defaults to 0, the same value as CutterPositionUp.
        /// </summary>
        Int16 _cutterPosition;

        public Int16 CutterPosition
        {
            get
            {
                return _cutterPosition;
            }
            set
            {
                _cutterPosition = value;
            }
        }

        public override byte MessageLength
        {
            get
            {
                return SP_MESSAGE_LEN;
            }
        }

        public override byte ControlByte
        {
            get
            {
                return SP_CONTROL_BYTE;
            }
        }

        public override Int16 ObjectID
        {
            get
            {
                return SP_OBJECT_ID;
            }
        }

        public override byte[] Payload
        {
            get
            {
                // The payload is always little-endian, whatever the host byte order. For example,
                // CutterPositionDown, 180 = 0x00B4, becomes {0xB4, 0x00}, and negative values go
                // out as two's complement.
                byte[] payload = new byte[SP_PAYLOAD_LEN];
                byte[] bytes = BitConverter.GetBytes(this.CutterPosition);
                if (BitConverter.IsLittleEndian)
                {
                    payload[0] = bytes[0];
                    payload[1] = bytes[1];
                }
                else
                {
                    payload[0] = bytes[1];
                    payload[1] = bytes[0];
                }
                return payload;
            }
        }

        /// <summary>
        /// Zero tells the command processors to skip the read and substitute CommandResultEmpty.
        /// </summary>
        public override int ResponseLength
        {
            get { return 0; }
        }

        public override CommandResult GetResult(byte[] resultBytes)
        {
            return new CommandResultEmpty();
        }
    }
}
