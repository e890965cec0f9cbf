/*
 * Builds the read-only command that fetches the WiFi module's firmware and hardware versions,
 * product id, build number and hash, under object id 20480 (0x5000), with a 42-byte reply.
 * GetResult checks the header and decodes the reply through CommandResultWiFiVersion.
 * GetPayloadBytes writes sample data in that layout for simulated replies.
 */
using System;
using System.Text;

namespace DYMO.PrinterCommands
{
    public class CommandWiFiVersion : ControlCommand<WiFiVersion>
    {
        /// <summary>
        /// This constructor is public, unlike the other WiFi commands, so it can be called directly
        /// as well as through GetReadCommand.
        /// </summary>
        public CommandWiFiVersion() :
            base(ControlCommandParameters(), CommandDirection.Read)
        { }

        private static ControlCommandParameters ControlCommandParameters()
        {
            return new ControlCommandParameters
                   {
                       ObjectId = 20480,
                       AutoDetermineResponseLength = false,
                       RequiresLock = true,
                       ReadRequestPayloadLen = 0,
                       ReadResponsePayloadLen = 42,
                       WriteRequestPayloadLen = 0,
                       WriteResponsePayloadLen = 0,
                   };
        }

        public static CommandWiFiVersion GetReadCommand()
        {
            return new CommandWiFiVersion();
        }

        /// <summary>
        /// TeamCityBuildNumber and GitHash are left unset, so the simulated reply parses them as 0
        /// and 00-00-00-00.
        /// </summary>
        public WiFiVersion GetSimulatedData()
        {
            return new WiFiVersion
                   {
                       FirmwareVersion = "1.2.3",
                       HardwareVersion = "4.5.6",
                       ProductID = 78,
                   };
        }

        public byte[] GetSimulatedBytes()
        {
            return AddHeaderPrefix(GetPayloadBytes(GetSimulatedData()));
        }

        public override bool RequiresLock => true;

        public override ICommandResult<WiFiVersion> GetResult(byte[] resultBytes)
        {
            ValidateHeaderBytes(resultBytes);

            var result = new CommandResultWiFiVersion();
            result.ParseResultBytes(resultBytes);

            return result;
        }

        /// <summary>
        /// Simulated data fills only the first 36 bytes; the build number and hash bytes stay zero.
        /// </summary>
        private byte[] GetPayloadBytes(WiFiVersion data)
        {
            // A new zeroed array is used because the write payload length is 0. Each version
            // string must fit its 17-byte slot, since the copy isn't clipped.
            var payload = new byte[GetResponseLength() - ControlCommandConstants.HeaderSize];
            var byteId = 0;

            System.Text.Encoding.UTF8.GetBytes(data.FirmwareVersion).CopyTo(payload, byteId);
            byteId += 17;

            System.Text.Encoding.UTF8.GetBytes(data.HardwareVersion).CopyTo(payload, byteId);
            byteId += 17;

            CommandUtils.GetInt16Bytes(data.ProductID).CopyTo(payload, byteId);

            return payload;
        }
    }
}
