/*
 * Builds the read and write control commands for the printer's WiFi configuration under object id
 * 0x5001. Both directions use the same 14-byte payload: 4 bytes of language, 2 of country domain,
 * 6 of MAC address and two flag bytes. GetPayloadBytes encodes that layout for real writes and for
 * simulated replies. GetResult then checks the header and decodes the reply through
 * CommandResultWiFiConfig.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;

namespace DYMO.PrinterCommands
{
    public class CommandWiFiConfig : ControlCommand<WiFiConfiguration>
    {
        private readonly WiFiConfiguration _wiFiConfiguration;

        /// <summary>
        /// The read factory passes null, so only commands from GetWriteCommand carry data for
        /// GetWritePayload to encode.
        /// </summary>
        private CommandWiFiConfig(CommandDirection commandDirection, WiFiConfiguration wiFiConfig) :
            base(ControlCommandParameters(), commandDirection)
        {
            _wiFiConfiguration = wiFiConfig;
        }

        private static ControlCommandParameters ControlCommandParameters()
        {
            // Reads send no payload and expect 14 bytes back; writes send 14 bytes and expect
            // none.
            return new ControlCommandParameters
                   {
                       ObjectId = 0x5001,
                       AutoDetermineResponseLength = false,
                       RequiresLock = true,
                       ReadRequestPayloadLen = 0,
                       ReadResponsePayloadLen = 14,
                       WriteRequestPayloadLen = 14,
                       WriteResponsePayloadLen = 0,
                   };
        }

        public static CommandWiFiConfig GetReadCommand()
        {
            return new CommandWiFiConfig(CommandDirection.Read, null);
        }

        public static CommandWiFiConfig GetWriteCommand(WiFiConfiguration wiFiConfig)
        {
            return new CommandWiFiConfig(CommandDirection.Write, wiFiConfig);
        }

        /// <summary>
        /// These fixed sample values exactly fill the 14 bytes once encoded: ENUS (4), US (2) and a
        /// 6-byte MAC.
        /// </summary>
        public WiFiConfiguration GetSimulatedData()
        {
            return new WiFiConfiguration
                   {
                       Language = "ENUS",
                       CountryDomain = "US",
                       WirelessMacAddress = PhysicalAddress.Parse("000102030405"),
                       Is24GEnabled = false,
                       Is5GEnabled = true
                   };
        }

        public byte[] GetSimulatedBytes()
        {
            return AddHeaderPrefix(GetPayloadBytes(GetSimulatedData()));
        }

        protected override byte[] GetWritePayload()
        {
            return GetPayloadBytes(_wiFiConfiguration);
        }

        public override ICommandResult<WiFiConfiguration> GetResult(byte[] resultBytes)
        {
            ValidateHeaderBytes(resultBytes);

            var result = new CommandResultWiFiConfig();
            result.ParseResultBytes(resultBytes);

            return result;
        }

        private byte[] GetPayloadBytes(WiFiConfiguration data)
        {
            var payload = base.GetWritePayload();
            var pos = 0;

            // language is a 4 byte (ASCII) value
            var languageBytes = Encoding.UTF8.GetBytes(data.Language);
            languageBytes.CopyTo(payload, pos);
            pos += 4;

            // country domain is a 2 byte (ASCII) value
            var countryDomainBytes = Encoding.UTF8.GetBytes(data.CountryDomain);
            countryDomainBytes.CopyTo(payload, pos);
            pos += 2;

            // wireless MAC address is a 6 byte value
            var wirelessMacAddressBytes = data.WirelessMacAddress.GetAddressBytes();
            wirelessMacAddressBytes.CopyTo(payload, pos);
            pos += 6;

            // Flags go out as 1 or 0; the parser treats any non-zero byte as true.
            var is24GEnabled = (byte)(data.Is24GEnabled ? 1 : 0);
            payload[pos] = is24GEnabled;
            pos += 1;

            var is5GEnabled = (byte)(data.Is5GEnabled ? 1 : 0);
            payload[pos] = is5GEnabled;

            return payload;
        }
    }
}
