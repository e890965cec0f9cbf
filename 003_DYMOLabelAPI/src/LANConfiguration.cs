/*
 * Holds one LAN configuration, which CommandLANConfiguration packs for writes and
 * CommandResultLANConfiguration fills from replies.
 */
using DYMO.PrinterCommands;
using DYMO.CrossPlatform.Common.MVVM;
using System.Net;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Modle class for LAN configuration
    /// </summary>
    public class LANConfiguration : BasePropertyNotify
    {
        public bool NetworkEnabled { get; set; }

        /// <summary>
        /// Its integer value is packed into two bits, so only values 0–3 round-trip through the
        /// byte layout.
        /// </summary>
        public EIPAddressingMode IPAddressingMode { get; set; }

        bool _ipv4DHCPEnabled;
        /// <summary>
        /// Only this property calls OnPropertyChanged, so no notification is raised when the other
        /// properties change.
        /// </summary>
        public bool IPv4DHCPEnabled
        {
            get { return _ipv4DHCPEnabled; }
            set
            {
                _ipv4DHCPEnabled = value;
                OnPropertyChanged(nameof(IPv4DHCPEnabled));
            }
        }

        public bool IPv6DHCPEnabled { get; set; }

        public IPAddress IPv4Address { get; set; }

        public IPAddress IPv4SubnetMask { get; set; }

        public IPAddress IPv4DefaultGateway { get; set; }

        public IPAddress IPv6Address { get; set; }

        public IPAddress IPv6SubnetMask { get; set; }

        public IPAddress IPv6DefaultGateway { get; set; }
    }
}
