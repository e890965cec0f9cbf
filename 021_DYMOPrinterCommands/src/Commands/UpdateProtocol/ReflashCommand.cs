/*
 * Builds a header-only Control command addressed to object 0. It expects no reply and always
 * yields an empty result. The constructor argument only decides the RequiresLock answer.
 */
using System;
using System.Linq;

namespace DYMO.PrinterCommands.Commands.UpdateProtocol
{
    public class ReflashCommand : UpdateCommand<NoResult>
    {
        private readonly bool _requiresLock;

        public ReflashCommand(bool requiresLock)
        {
            _requiresLock = requiresLock;
        }

        public static ReflashCommand GetWriteCommand(bool requiresLock)
        {
            return new ReflashCommand(requiresLock);
        }

        public override bool RequiresLock => _requiresLock;
        public override CommandDirection CommandDirection => CommandDirection.Control;
        public override ushort ObjectId => 0;

        /// <summary>
        /// No reply bytes are expected from this command.
        /// </summary>
        public override int GetResponseLength()
        {
            return 0;
        }

        /// <summary>
        /// Without a header there is no payload at all. With one, the frame for payload 0 is 1B 52
        /// 04 03 00 00.
        /// </summary>
        public override byte[] GetRequestBytes(bool withHeader)
        {
            if (!withHeader)
            {
                return Array.Empty<byte>();
            }
            
            // Type is Control (0x03), Object is 0000
            return GetHeaderBytes(payloadLen: 0).ToArray();
        }

        public override ICommandResult<NoResult> GetResult(byte[] resultBytes)
        {
            return EmptyCommandResult<NoResult>.New();
        }
    }
}
