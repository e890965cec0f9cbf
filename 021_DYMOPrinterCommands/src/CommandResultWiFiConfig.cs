/*
 * Decodes the printer's reply to the WiFi configuration read into a WiFiConfiguration. A cursor
 * starts right after the header and walks fixed-width fields: 4 bytes of language, 2 of country
 * domain, 6 of MAC address, then one flag byte each for 2.4 GHz and 5 GHz. This layout matches
 * CommandWiFiConfig.GetPayloadBytes and its 14-byte response length.
 */
using System.Diagnostics;
using System.Text;

namespace DYMO.PrinterCommands
{
    public class CommandResultWiFiConfig : ControlCommandResult<WiFiConfiguration>
    {
        public override void ParseResultBytes(byte[] rawBytes)
        {
            var startOfResult = HeaderSize;
            Result = new WiFiConfiguration();

            // language is a 4 byte (ASCII) value
            Result.Language = Encoding.UTF8.GetString(rawBytes, startOfResult, 4);
            startOfResult += 4;

            // country domain is a 2 byte (ASCII) value
            Result.CountryDomain = Encoding.UTF8.GetString(rawBytes, startOfResult, 2);
            startOfResult += 2;

            // wireless MAC address is a 6 byte value
            Result.WirelessMacAddress = CommandUtils.GetPhysicalAddress(rawBytes, startOfResult);
            startOfResult += 6;

            // Any non-zero byte counts as enabled, not only 1.
            Result.Is24GEnabled = rawBytes[startOfResult] != 0;
            startOfResult += 1;

            Result.Is5GEnabled = rawBytes[startOfResult] != 0;
        }

        [Conditional("DEBUG")]
        private void DebugParseResult()
        {
            var sb = new StringBuilder();

            sb.AppendLine("======Parsed wifi config======");
            sb.AppendLine("Language: " + Result.Language);
            sb.AppendLine("Country domain: " + Result.CountryDomain);
            sb.AppendLine($"Wireless MAC address: {Result.WirelessMacAddress}");
            sb.AppendLine($"Is 2.4GHz enabled: {Result.Is24GEnabled}");
            sb.AppendLine($"Is 5GHz enabled: {Result.Is5GEnabled}");
            sb.AppendLine("==========================================");
            sb.AppendLine();
        }
    }

}
