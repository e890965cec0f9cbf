/*
 * Builds the read and write commands for WiFi network credentials, under object id 20487 (0x5007),
 * with a 171-byte payload in both directions. GetPayloadBytes lays out the SSID (bytes 0-31),
 * BSSID (32-37), authentication mode (38), encryption type (39), user name (40-104), password
 * (105-169) and 802.1X method (170). CommandResultWiFiSetup reads the same offsets back. Write
 * commands encode the stored WiFiSetup, and simulated replies encode sample data.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;

namespace DYMO.PrinterCommands
{
    public class CommandWiFiSetup : ControlCommand<WiFiSetup>
    {
        /// <summary>
        /// Null for read commands; only GetWriteCommand supplies a WiFiSetup.
        /// </summary>
        private readonly WiFiSetup _wiFiSetup;

        private CommandWiFiSetup(CommandDirection commandDirection, WiFiSetup wiFiSetup) :
            base(ControlCommandParameters(), commandDirection)
        {
            _wiFiSetup = wiFiSetup;
        }

        private static ControlCommandParameters ControlCommandParameters()
        {
            return new ControlCommandParameters
                   {
                       ObjectId = 20487,
                       AutoDetermineResponseLength = false,
                       RequiresLock = true,
                       ReadRequestPayloadLen = 0,
                       ReadResponsePayloadLen = 171,
                       WriteRequestPayloadLen = 171,
                       WriteResponsePayloadLen = 0,
                   };
        }

        public static CommandWiFiSetup GetReadCommand()
        {
            return new CommandWiFiSetup(CommandDirection.Read, null);
        }

        public static CommandWiFiSetup GetWriteCommand(WiFiSetup wiFiSetup)
        {
            return new CommandWiFiSetup(CommandDirection.Write, wiFiSetup);
        }

        public WiFiSetup GetSimulatedData()
        {
            return new WiFiSetup
            {
                SSID = "SSID",
                BSSID = PhysicalAddress.Parse("000102030405"),
                AuthenticationMode = EAuthenticationModeSetupCommand.WPA_PSK,
                EncryptionType = EEncryptionType.TKIP,
                UserName = "user",
                Password = "password",
                Method8021X = Method8021X.Unknown,
            };
        }

        public byte[] GetSimulatedBytes()
        {
            return AddHeaderPrefix(GetPayloadBytes(GetSimulatedData()));
        }

        protected override byte[] GetWritePayload()
        {
            return GetPayloadBytes(_wiFiSetup);
        }

        public override ICommandResult<WiFiSetup> GetResult(byte[] resultBytes)
        {
            ValidateHeaderBytes(resultBytes);

            var result = new CommandResultWiFiSetup();
            result.ParseResultBytes(resultBytes);

            return result;
        }

        private byte[] GetPayloadBytes(WiFiSetup data)
        {
            var payload = base.GetWritePayload();
            var pos = 0;

            var ssidBytes = Encoding.UTF8.GetBytes(data.SSID);
            // The SSID is clipped to NetworkNameMaxLength, 32 bytes, so a longer name is cut
            // rather than spilling into the BSSID slot.
            Array.Copy(ssidBytes, 0, payload, pos, Math.Min(ssidBytes.Length, WiFiSetup.NetworkNameMaxLength));
            pos += 32;

            if (data.BSSID != null)
            {
                var bssidBytes = data.BSSID.GetAddressBytes();
                bssidBytes.CopyTo(payload, pos);
            }
            pos += 6;

            payload[pos] = (byte)data.AuthenticationMode;
            pos += 1;
            payload[pos] = (byte)data.EncryptionType;
            pos += 1;

            // A null or empty user name leaves the slot as the buffer had it; the cursor still
            // skips all 65 bytes.
            if (!String.IsNullOrEmpty(data.UserName))
            {
                // ASCII encoding turns characters outside 0-127 into question marks.
                var usernameBytes = Encoding.ASCII.GetBytes(data.UserName);
                var length = Math.Min(usernameBytes.Length, WiFiSetup.UserNameMaxLength);
                Array.Copy(usernameBytes, 0, payload, pos, length);
                // At most 64 bytes are copied, so the terminating zero always fits in the 65-byte
                // slot. For example, user fills bytes 40-43 and puts a zero at 44.
                payload[pos + length] = 0x00;
            }
            pos += 65;

            // Password must not be null, because Encoding.GetBytes throws on null; WiFiSetup
            // defaults it to an empty string.
            var passwordBytes = Encoding.ASCII.GetBytes(data.Password);
            var passwordLength = Math.Min(passwordBytes.Length, WiFiSetup.PasswordMaxLength);
            Array.Copy(passwordBytes, 0, payload, pos, passwordLength);
            payload[pos + passwordLength] = 0x00;
            pos += 65;

            payload[pos] = (byte)data.Method8021X;
            pos += 1;

            return payload;
        }
    }
}
