/*
 * Plain data holder for the WiFi configuration that CommandWiFiConfig reads and writes; it does
 * not check the 4- and 2-byte text lengths.
 */
using System.Net.NetworkInformation;

namespace DYMO.PrinterCommands
{
    public class WiFiConfiguration
    {
        public string Language { get; set; }
        public string CountryDomain { get; set; }
        public PhysicalAddress WirelessMacAddress { get; set; }
        public bool Is24GEnabled { get; set; }
        public bool Is5GEnabled { get; set; }
    }
}
