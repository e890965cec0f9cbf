/*
 * Decodes the 48-byte WiFi status reply that follows the header into a WiFiStatus. Six one-byte
 * enum codes come first, then 2.4 GHz and 5 GHz signal strength, then the IPv4 and IPv6 error
 * codes, a 32-byte SSID and a 6-byte BSSID: 6 + 4 + 32 + 6 = 48. The order must match
 * CommandWiFiStatus.GetPayloadBytes.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace DYMO.PrinterCommands
{
    public class CommandResultWiFiStatus : ControlCommandResult<WiFiStatus>
    {
        public override void ParseResultBytes(byte[] rawBytes)
        {
            var i = HeaderSize;

            Result = new WiFiStatus();

            // Each byte is cast with Enum.ToObject, which never rejects a value, so codes the
            // enums don't define pass through unnamed.
            Result.IPv4Status = (EIPv4Status)Enum.ToObject(typeof(EIPv4Status), rawBytes[i]);
            i++;

            Result.IPv6Status = (EIPv6Status)Enum.ToObject(typeof(EIPv6Status), rawBytes[i]);
            i++;

            Result.IPv4WirelessConnectionStatus = (EIPv4WirelessConnectionStatus)Enum.ToObject(typeof(EIPv4WirelessConnectionStatus), rawBytes[i]);
            i++;

            Result.IPv6WirelessConnectionStatus = (EIPv6WirelessConnectionStatus)Enum.ToObject(typeof(EIPv6WirelessConnectionStatus), rawBytes[i]);
            i++;

            Result.IPv4WirelessNetworkStatus = (EIPv4WirelessNetworkStatus)Enum.ToObject(typeof(EIPv4WirelessNetworkStatus), rawBytes[i]);
            i++;

            Result.IPv6WirelessNetworkStatus = (EIPv6WirelessNetworkStatus)Enum.ToObject(typeof(EIPv6WirelessNetworkStatus), rawBytes[i]);
            i++;

            // Signal strengths and error codes are kept as raw bytes, 0 to 255, with no scaling.
            Result.SignalStrength24G = rawBytes[i];
            i++;

            Result.SignalStrength5G = rawBytes[i];
            i++;

            Result.IPv4ErrorCode = rawBytes[i];
            i++;

            Result.IPv6ErrorCode = rawBytes[i];
            i++;

            // SSID is a 32 byte (ASCII) value
            Result.SSID = Encoding.UTF8.GetString(rawBytes, i, 32).Replace("\0", string.Empty);
            i += 32;

            // With i at HeaderSize + 42, the BSSID takes the last 6 bytes of the payload.
            Result.BSSID = CommandUtils.GetPhysicalAddress(rawBytes, i);
        }

        [Conditional("DEBUG")]
        private void DebugParseResult()
        {
            var sb = new StringBuilder();
            sb.AppendLine("======Parsed wifi status======");
            sb.AppendLine($"IPv4 status: {Result.IPv4Status}");
            sb.AppendLine($"IPv6 status: {Result.IPv6Status}");
            sb.AppendLine($"IPv4 wireless connection status: {Result.IPv4WirelessConnectionStatus}");
            sb.AppendLine($"IPv6 wireless connection status: {Result.IPv6WirelessConnectionStatus}");
            sb.AppendLine($"IPv4 wireless network status: {Result.IPv4WirelessNetworkStatus}");
            sb.AppendLine($"IPv6 wireless network status: {Result.IPv6WirelessNetworkStatus}");
            sb.AppendLine($"Signal strength 2.4GHz: {Result.SignalStrength24G}");
            sb.AppendLine($"Signal strength 5Ghz: {Result.SignalStrength5G}");
            sb.AppendLine($"IPv4 error code: {Result.IPv4ErrorCode}");
            sb.AppendLine($"IPv6 error code: {Result.IPv6ErrorCode}");
            sb.AppendLine("SSID: " + Result.SSID);
            sb.AppendLine($"BSSID: {Result.BSSID}");
            sb.AppendLine("==============================");
            sb.AppendLine();
        }
    }
}
