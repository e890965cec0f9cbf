/*
 * Splits uploaded bytes into frames with CommandFileFrameData.GetFrames and tags each one with
 * object id 0x5008. The Select runs lazily, once per enumeration.
 */
using System.Collections.Generic;
using System.Linq;

namespace DYMO.PrinterCommands
{
    public class CommandWifiClientCertificateSetup : IFileUploadCommand
    {
        private const int ObjectId = 0x5008;

        public IEnumerable<CommandFileFrameData> GetWriteCommands(byte[] data)
        {
            return CommandFileFrameData.GetFrames(data).Select(x => new CommandFileFrameData(ObjectId, x));
        }
    }
}
