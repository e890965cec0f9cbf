/*
 * Builds a write-only control command for object code 4103 that sends a two-byte cutter position
 * and configures no reply payload.
 */
using System;

namespace DYMO.PrinterCommands {
    public class CutterCommand : ControlCommand<short> {
        public const short CutterPositionUp = 0;
        public const short CutterPositionDown = 180;

        public short CutterPosition { get; set; }

        private CutterCommand(CommandDirection commandDirection, short cutter)
            : base(ControlCommandParameters(), commandDirection) {
            CutterPosition = cutter;
        }

        public static CutterCommand GetWriteCommand(short cutter) {
            return new CutterCommand(CommandDirection.Write, cutter);
        }

        protected override byte[] GetWritePayload() {
            return GetPayloadBytes(CutterPosition);
        }

        private byte[] GetPayloadBytes(short cutter) {
            // The base hook returns a zeroed 2-byte array sized by WriteRequestPayloadLen.
            // BitConverter writes the short in machine byte order into it, so 180 on a
            // little-endian host becomes B4 00.
            byte[] responseBytes = base.GetWritePayload();
            BitConverter.GetBytes(cutter).CopyTo(responseBytes, 0);
            return responseBytes;
        }

        public override ICommandResult<short> GetResult(byte[] resultBytes) {
            // The header check runs before parsing, so a reply with a bad length byte throws
            // instead of yielding a value read after the header.
            ValidateHeaderBytes(resultBytes);
            var result = new CutterCommandResult();
            result.ParseResultBytes(resultBytes);
            return result;
        }

        private static ControlCommandParameters ControlCommandParameters() {
            return new ControlCommandParameters {
                ObjectId = 4103,
                AutoDetermineResponseLength = false,
                RequiresLock = true,
                ReadRequestPayloadLen = 0,
                ReadResponsePayloadLen = 0,
                WriteRequestPayloadLen = 2,
                WriteResponsePayloadLen = 0,
            };
        }
    }
}
