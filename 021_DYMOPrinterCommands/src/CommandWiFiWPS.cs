/*
 * Builds the write-only command that switches WPS on or off, under object id 20484 (0x5004). Its
 * 5-byte payload is one enable byte followed by a 4-byte PIN. The printer returns no payload, and
 * GetResult wraps a CommandResultWiFiWPS whose parser reads nothing.
 */
using System;

namespace DYMO.PrinterCommands
{
    public class CommandWiFiWPS : ControlCommand<WiFiWPS>
    {
        /// <summary>
        /// Set from GetWriteCommand, the only factory.
        /// </summary>
        private readonly WiFiWPS _wiFiWPS;

        private CommandWiFiWPS(WiFiWPS wiFiWPS) :
            base(ControlCommandParameters(), CommandDirection.Write)
        {
            _wiFiWPS = wiFiWPS;
        }

        private static ControlCommandParameters ControlCommandParameters()
        {
            return new ControlCommandParameters
                   {
                       ObjectId = 20484,
                       AutoDetermineResponseLength = false,
                       RequiresLock = true,
                       ReadRequestPayloadLen = 0,
                       ReadResponsePayloadLen = 0,
                       WriteRequestPayloadLen = 5,
                       WriteResponsePayloadLen = 0,
                   };
        }

        public static CommandWiFiWPS GetWriteCommand(WiFiWPS wiFiWPS)
        {
            return new CommandWiFiWPS(wiFiWPS);
        }

        /// <summary>
        /// The sample leaves Pin null, so the simulated payload carries the 0xFFFFFFFF fallback.
        /// </summary>
        public WiFiWPS GetSimulatedData()
        {
            return new WiFiWPS
            {
                WPSEnabled = true,
            };
        }

        public byte[] GetSimulatedBytes()
        {
            return AddHeaderPrefix(GetPayloadBytes(GetSimulatedData()));
        }

        protected override byte[] GetWritePayload()
        {
            return GetPayloadBytes(_wiFiWPS);
        }

        public override ICommandResult<WiFiWPS> GetResult(byte[] resultBytes)
        {
            var result = new CommandResultWiFiWPS();
            result.ParseResultBytes(resultBytes);

            return result;
        }

        private byte[] GetPayloadBytes(WiFiWPS data)
        {
            var payload = base.GetWritePayload();
            var pos = 0;

            // 1 when enabled, 0 otherwise.
            payload[pos] = (byte)(data.WPSEnabled ? 1 : 0);
            pos += 1;

            // A null Pin is sent as 0xFFFFFFFF; a set Pin is written as its 4 bytes in whatever
            // order CommandUtils.GetUInt32Bytes uses.
            CommandUtils.GetUInt32Bytes(data.Pin ?? 0xFFFFFFFF).CopyTo(payload, pos);
            pos += 4;

            return payload;
        }
    }
}
