/*
 * Decodes the 171-byte WiFi setup reply that follows the header into a WiFiSetup. A cursor steps
 * through the SSID (32 bytes), BSSID (6), authentication mode (1), encryption type (1), user name
 * (65), password (65) and 802.1X method (1). The offsets must stay in step with
 * CommandWiFiSetup.GetPayloadBytes, which writes the same layout.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace DYMO.PrinterCommands
{
    public class CommandResultWiFiSetup : ControlCommandResult<WiFiSetup>
    {
        public override void ParseResultBytes(byte[] rawBytes)
        {
            var startOfResult = HeaderSize;
            Result = new WiFiSetup();

            // Replace drops every NUL, padding or not, so a 32-byte slot holding SSID followed by
            // 28 zeros yields SSID.
            Result.SSID = Encoding.UTF8.GetString(rawBytes, startOfResult, 32).Replace("\0", string.Empty);
            startOfResult += 32;

            Result.BSSID = CommandUtils.GetPhysicalAddress(rawBytes, startOfResult);
            startOfResult += 6;

            // Enum.ToObject accepts any byte, so an undefined code becomes an unnamed enum value
            // rather than an exception.
            Result.AuthenticationMode = (EAuthenticationModeSetupCommand)Enum.ToObject(typeof(EAuthenticationModeSetupCommand), rawBytes[startOfResult]);
            startOfResult += 1;

            Result.EncryptionType = (EEncryptionType)Enum.ToObject(typeof(EEncryptionType), rawBytes[startOfResult]);
            startOfResult += 1;

            // Each 65-byte slot holds up to 64 characters plus a terminating zero, matching
            // UserNameMaxLength and PasswordMaxLength.
            Result.UserName = Encoding.ASCII.GetString(rawBytes, startOfResult, 65).Replace("\0", string.Empty);
            startOfResult += 65;

            Result.Password = Encoding.ASCII.GetString(rawBytes, startOfResult, 65).Replace("\0", string.Empty);
            startOfResult += 65;

            Result.Method8021X = (Method8021X)Enum.ToObject(typeof(Method8021X), rawBytes[startOfResult]);
            startOfResult += 1;
        }

        [Conditional("DEBUG")]
        private void DebugParseResult()
        {
            var sb = new StringBuilder();

            sb.AppendLine("======Parsed wifi setup======");
            sb.AppendLine("SSID: " + Result.SSID);
            sb.AppendLine($"BSSID: {Result.BSSID}");
            sb.AppendLine($"Authentication mode: {Result.AuthenticationMode}");
            sb.AppendLine($"Encryption type: {Result.EncryptionType}");
            sb.AppendLine("Username: " + Result.UserName);
            sb.AppendLine("Password: " + Result.Password);
            sb.AppendLine($"8021X method: {Result.Method8021X}");
            sb.AppendLine("============================");
            sb.AppendLine();
        }
    }
}
