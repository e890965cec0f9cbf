/*
 * Data sent by CommandWiFiConnect: the target SSID, an optional BSSID and whether to connect.
 */
using System.Net.NetworkInformation;

namespace DYMO.PrinterCommands
{
    public class WiFiConnect
    {
        public string SSID { get; set; }
        public PhysicalAddress BSSID { get; set; }
        public bool Connect { get; set; }
    }
}
