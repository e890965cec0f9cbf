/*
 * Turns a parameter set and a direction into control-command packets and sizes the expected
 * replies. A request is a six-byte header followed by a payload that subclasses supply by
 * overriding the read or write payload hooks. The header holds the escape prefix, a length byte,
 * the direction as control byte and a two-byte object code. GetResponseLength adds the header to
 * the configured reply payload only when that payload is positive. ValidateHeaderBytes checks a
 * reply's length byte against the reply's real size.
 */
using System;
using System.Linq;

namespace DYMO.PrinterCommands {
    public abstract class ControlCommand<TResult> : BaseCommand<TResult> {
        private readonly ControlCommandParameters _controlCommandParameters;

        protected ControlCommand(ControlCommandParameters controlCommandParameters, CommandDirection commandDirection) {
            _controlCommandParameters = controlCommandParameters;
            CommandDirection = commandDirection;
        }

        public CommandDirection CommandDirection { get; }
        public int ObjectId => _controlCommandParameters.ObjectId;
        public bool AutoDetermineResponseLength => _controlCommandParameters.AutoDetermineResponseLength;
        public override bool RequiresLock => _controlCommandParameters.RequiresLock;
        /// <summary>
        /// True for an auto-sized reply even when the configured reply payload is zero.
        /// </summary>
        public bool HasResponse => AutoDetermineResponseLength || GetResponseLength() > 0;

        public override byte[] GetRequestBytes() {
            return GetRequestBytes(true);
        }

        public byte[] GetRequestBytes(bool withHeader) {
            switch (CommandDirection) {
                case CommandDirection.Read:
                    return GetReadRequestBytes(withHeader);
                case CommandDirection.Write:
                    return GetWriteRequestBytes(withHeader);
                default:
                    // Any direction value other than Read or Write throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override int GetResponseLength() {
            switch (CommandDirection) {
                case CommandDirection.Read:
                    // For example, a reply payload of 4 gives 6 + 4 = 10 bytes; 0 stays 0, and
                    // CommandProcessorTCP then reads no reply at all.
                    return _controlCommandParameters.ReadResponsePayloadLen > 0 ? ControlCommandConstants.HeaderSize + _controlCommandParameters.ReadResponsePayloadLen : _controlCommandParameters.ReadResponsePayloadLen;
                case CommandDirection.Write:
                    return _controlCommandParameters.WriteResponsePayloadLen > 0 ? ControlCommandConstants.HeaderSize + _controlCommandParameters.WriteResponsePayloadLen : _controlCommandParameters.WriteResponsePayloadLen;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected virtual byte[] GetReadPayload() {
            // The default payload is a zeroed array of the configured length, or an empty one;
            // overrides fill it in.
            return _controlCommandParameters.ReadRequestPayloadLen != 0 ? new byte[_controlCommandParameters.ReadRequestPayloadLen] : Array.Empty<byte>();
        }

        protected virtual byte[] GetWritePayload() {
            return _controlCommandParameters.WriteRequestPayloadLen != 0 ? new byte[_controlCommandParameters.WriteRequestPayloadLen] : Array.Empty<byte>();
        }

        protected void ValidateHeaderBytes(byte[] bytes) {
            if (!bytes.Any())
                throw new DYMOPrinterCommandException(DYMOPrinterCommandException.ERROR_CODE_RESPONSE_LENGTH_MISMATCH, "empty response");
            // The length byte counts from its own offset to the end, so a 10-byte reply must carry
            // 8 there.
            if (bytes[ControlCommandConstants.LengthOffset] != bytes.Length - ControlCommandConstants.LengthOffset)
                throw new DYMOPrinterCommandException(DYMOPrinterCommandException.ERROR_CODE_RESPONSE_LENGTH_MISMATCH,
                    "bad length byte in response header");
        }

        protected byte[] AddHeaderPrefix(byte[] payload) {
            var headerBytes = GetHeaderBytes(payload.Length);
            // With no payload the header alone is the whole packet.
            if (payload.Length == 0) {
                return headerBytes;
            }

            var result = new byte[headerBytes.Length + payload.Length];
            headerBytes.CopyTo(result, 0);
            payload.CopyTo(result, ControlCommandConstants.HeaderSize);
            return result;
        }

        private byte[] GetHeaderBytes(int payloadLen) {
            var commandBytes = new byte[ControlCommandConstants.HeaderSize];

            // Command packet = <ESC>W<len><control><object code><payload>

            ControlCommandConstants.HeaderBytes.CopyTo(commandBytes, 0); // <ESC>W
            // The length covers the length byte, control byte, object code and payload: a 2-byte
            // payload gives 2 + 6 - 2 = 6.
            commandBytes[ControlCommandConstants.LengthOffset] = (byte) (payloadLen + ControlCommandConstants.HeaderSize - ControlCommandConstants.LengthOffset); // <len>
            // The direction enum's numeric value is written as the control byte.
            commandBytes[ControlCommandConstants.ControlOffset] = (byte) CommandDirection; // <control>
            // The object code fills the two bytes at offset 4, laid out by
            // CommandUtils.GetInt16Bytes.
            CommandUtils.GetInt16Bytes(ObjectId).CopyTo(commandBytes, ControlCommandConstants.ObjectIdOffset); // <object code>

            return commandBytes;
        }

        private byte[] GetReadRequestBytes(bool withHeader) {
            var payloadBytes = GetReadPayload();
            // Passing false returns the bare payload without the header.
            return withHeader ? AddHeaderPrefix(payloadBytes) : payloadBytes;
        }

        private byte[] GetWriteRequestBytes(bool withHeader) {
            var payloadBytes = GetWritePayload();
            return withHeader ? AddHeaderPrefix(payloadBytes) : payloadBytes;
        }
    }
}
