using System;
namespace DYMO.LabelAPI
{
    /// <summary>
    /// This command is used to know WiFi configuration status.
    /// </summary>
    internal sealed class CommandConfigureWiFiStatus : BaseCommand
    {
        /// <summary>
        /// Request is the six leader bytes alone, with no payload.
        /// </summary>
        int REQUESTLENGTH = 6;
        readonly byte[] _leaderBytes = new byte[] { 0x1B, 0x57, 0x04, 0x00, 0x07, 0x30 };

        /// <summary>
        /// Size of the response
        /// </summary>
        public override int ResponseLength
        { get { return 27; } }

        /// <summary>
        /// Command bytes
        /// </summary>
        public override byte[] GetRawCommandData()
        {
            byte[] configParams;
            configParams = new byte[REQUESTLENGTH];
            _leaderBytes.CopyTo(configParams, 0);
            return configParams;
        }

        /// <summary>
        /// convert data
        /// </summary>
        public override CommandResult GetResult(byte[] resultBytes)
        {
            CommandConfigureWiFiStatusResult cfgStatus = new CommandConfigureWiFiStatusResult();
            cfgStatus.SetRawBytes(resultBytes);
            return cfgStatus;
        }
    }
}
