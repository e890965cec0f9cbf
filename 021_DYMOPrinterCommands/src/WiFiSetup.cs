/*
 * Credentials and security settings that CommandWiFiSetup sends and reads; the string properties
 * start empty rather than null.
 */
using System.Net.NetworkInformation;

namespace DYMO.PrinterCommands
{
    public class WiFiSetup
    {
        /// <summary>
        /// Both 64-byte limits leave room for the terminating zero in each 65-byte slot.
        /// </summary>
        public const int UserNameMaxLength = 64;
        public const int PasswordMaxLength = 64;
        public const int NetworkNameMaxLength = 32;

        public string SSID { get; set; } = string.Empty;

        public PhysicalAddress BSSID { get; set; }

        public EAuthenticationModeSetupCommand AuthenticationMode { get; set; }

        public EEncryptionType EncryptionType { get; set; }

        public string UserName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public Method8021X Method8021X { get; set; }
    }
}
