/*
 * Decoded WiFi status reply: six enum codes, two raw signal strengths, two raw error codes, the
 * SSID and the BSSID, in the order the 48-byte reply carries them.
 */
using System.Net.NetworkInformation;

namespace DYMO.PrinterCommands
{
    public class WiFiStatus
    {
        public EIPv4Status IPv4Status { get; set; }

        public EIPv6Status IPv6Status { get; set; }

        public EIPv4WirelessConnectionStatus IPv4WirelessConnectionStatus { get; set; }

        public EIPv6WirelessConnectionStatus IPv6WirelessConnectionStatus { get; set; }

        public EIPv4WirelessNetworkStatus IPv4WirelessNetworkStatus { get; set; }

        public EIPv6WirelessNetworkStatus IPv6WirelessNetworkStatus { get; set; }

        /// <summary>
        /// Raw byte from the reply, 0 to 255, unscaled.
        /// </summary>
        public byte SignalStrength24G { get; set; }

        public byte SignalStrength5G { get; set; }

        public byte IPv4ErrorCode { get; set; }

        public byte IPv6ErrorCode { get; set; }

        public string SSID { get; set; }

        public PhysicalAddress BSSID { get; set; }
    }
}
