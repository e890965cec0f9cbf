using System.Net;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Wifi or LAN network config.
    /// </summary>
    public class NetworkConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating whether network is enabled.
        /// </summary>
        public bool NetworkEnabled { get; set; }
        /// <summary>
        /// Gets or sets IP addressing mode.
        /// </summary>
        public EIPAddressingMode IPAddressingMode { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether IP v4 DHCP is enabled.
        /// </summary>
        public bool IPv4DHCPEnabled { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether IP v6 DHCP is enabled.
        /// </summary>
        public bool IPv6DHCPEnabled { get; set; }
        /// <summary>
        /// Gets or sets IPv4 address.
        /// </summary>
        public IPAddress IPv4Address { get; set; }
        /// <summary>
        /// Gets or sets IPv4 subnet mask.
        /// </summary>
        public IPAddress IPv4SubnetMask { get; set; }
        /// <summary>
        /// Gets or sets IPv4 default gateway.
        /// </summary>
        public IPAddress IPv4DefaultGateway { get; set; }
        /// <summary>
        /// Gets or sets IPv6 address.
        /// </summary>
        public IPAddress IPv6Address { get; set; }
        /// <summary>
        /// Gets or sets IPv6 subnet mask.
        /// </summary>
        public IPAddress IPv6SubnetMask { get; set; }
        /// <summary>
        /// Gets or sets IPv6 default gateway.
        /// </summary>
        public IPAddress IPv6DefaultGateway { get; set; }
    }
}
