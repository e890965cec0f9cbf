/*
 * Decodes the 42-byte WiFi module version reply. It holds two 17-byte NUL-padded strings for the
 * firmware and hardware versions, two 16-bit numbers and a 4-byte hash: 17 + 17 + 2 + 2 + 4 = 42.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace DYMO.PrinterCommands
{
    public class CommandResultWiFiVersion : ControlCommandResult<WiFiVersion>
    {
        public override void ParseResultBytes(byte[] rawBytes)
        {
            var index = HeaderSize;
            Result = new WiFiVersion();

            Result.FirmwareVersion = Encoding.UTF8.GetString(rawBytes, index, 17).Replace("\0", string.Empty);
            index += 17;

            Result.HardwareVersion = Encoding.UTF8.GetString(rawBytes, index, 17).Replace("\0", string.Empty);
            index += 17;

            // BitConverter reads the 16-bit values in the host's byte order.
            Result.ProductID = BitConverter.ToInt16(rawBytes, index);
            index += 2;

            Result.TeamCityBuildNumber = BitConverter.ToInt16(rawBytes, index);
            index += 2;

            // BitConverter.ToString renders the 4 bytes as upper-case hex pairs joined by hyphens,
            // for example 0A-1B-2C-3D.
            Result.GitHash = BitConverter.ToString(rawBytes, index, 4);
        }

        [Conditional("DEBUG")]
        private void DebugParseResult()
        {
            var sb = new StringBuilder();
            sb.AppendLine("======Parsed wifi version======");
            sb.AppendLine("Firmware version: " + Result.FirmwareVersion);
            sb.AppendLine("Hardware version: " + Result.HardwareVersion);
            sb.AppendLine($"Product ID: {Result.ProductID}");
            sb.AppendLine($"TeamCity build number: {Result.TeamCityBuildNumber}");
            sb.AppendLine("Git hash: " + Result.GitHash);
            sb.AppendLine("==============================");
            sb.AppendLine();
        }
    }
}
