using System.Net.NetworkInformation;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Hardware network config.
    /// </summary>
    public class WiFiHardwareConfiguration
    {
        /// <summary>
        /// Gets or sets USB serial number.
        /// </summary>
        public string USBSerialNumber { get; set; }
        /// <summary>
        /// Gets or sets hardware version.
        /// </summary>
        public string HardwareVersion { get; set; }
        /// <summary>
        /// Gets or sets wired MAC address.
        /// </summary>
        public PhysicalAddress WiredMacAddress { get; set; }
    }
}
