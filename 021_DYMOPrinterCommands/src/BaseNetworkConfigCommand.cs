using System.Net;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Base network configuration command.
    /// </summary>
    public abstract class BaseNetworkConfigCommand : ControlCommand<NetworkConfiguration>
    {
        /// <summary>
        /// Network configuration.
        /// </summary>
        private readonly NetworkConfiguration _networkConfiguration;

        /// <summary>
        /// Determines if the data is ethernet or wifi.
        /// </summary>
        public abstract bool IsWireless { get; }

        /// <summary>
        /// Base network config for wifi or ethernet.
        /// </summary>
        /// <param name="controlCommandParameters">Control command object id from wifi CommandUtils.</param>
        /// <param name="commandDirection">Direction of data flow.</param>
        /// <param name="networkConfig">Network configuration to use when doing a WRITE.</param>
        protected BaseNetworkConfigCommand(ControlCommandParameters controlCommandParameters, CommandDirection commandDirection, NetworkConfiguration networkConfig)
            : base(controlCommandParameters, commandDirection)
        {
            // Null for read commands; it is only used when the write payload is built.
            _networkConfiguration = networkConfig;
        }

        /// <summary>
        /// Gets control command parameters.
        /// </summary>
        /// <param name="objectId">Object id.</param>
        /// <returns>Data parameters.</returns>
        protected static ControlCommandParameters ControlCommandParameters(int objectId)
        {
            // The 61-byte payload holds 1 flag byte, three 4-byte IPv4 fields (12 bytes) and three
            // 16-byte IPv6 fields (48 bytes). Read and write use the same size, so a reply is
            // parsed with the same offsets the writer uses.
            return new ControlCommandParameters
            {
                ObjectId = objectId,
                AutoDetermineResponseLength = false,
                RequiresLock = true,
                ReadRequestPayloadLen = 0,
                ReadResponsePayloadLen = 61,
                WriteRequestPayloadLen = 61,
                WriteResponsePayloadLen = 0
            };
        }
        /// <summary>
        /// Gets simulated data for network config so you don't have to send it to the printer to create a response.
        /// </summary>
        /// <returns>Simulated data for a certain wifi network config.</returns>
        public NetworkConfiguration GetSimulatedData()
        {
            // Fixed values give tests a repeatable payload, and every address is set, so all 61
            // bytes are filled.
            return new NetworkConfiguration
            {
                NetworkEnabled = true,
                IPAddressingMode = EIPAddressingMode.IPv4,
                IPv4DHCPEnabled = false,
                IPv6DHCPEnabled = false,
                IPv4Address = IPAddress.Parse("1.2.3.4"),
                IPv4SubnetMask = IPAddress.Parse("255.255.255.255"),
                IPv4DefaultGateway = IPAddress.Parse("255.255.255.255"),
                IPv6Address = IPAddress.Parse("2001:db8:3333:4444:5555:6666:7777:8888"),
                IPv6SubnetMask = IPAddress.Parse("2001:db8:3333:4444:5555:6666:7777:8888"),
                IPv6DefaultGateway = IPAddress.Parse("2001:db8:3333:4444:5555:6666:7777:8888"),
            };
        }
        /// <summary>
        /// Gets simulated bytes for network config so you don't have to send it to the printer to create something for unit tests.
        /// </summary>
        /// <returns>Simulated data for a certain network config.</returns>
        public byte[] GetSimulatedBytes()
        {
            // Goes through the same encoder as a write and then gets the header prefix, so the
            // result matches what the result parser expects.
            return AddHeaderPrefix(GetPayloadBytes(GetSimulatedData()));
        }
        /// <summary>
        /// Gets network config bytes for WRITE request.
        /// </summary>
        /// <returns>Network config bytes.</returns>
        protected override byte[] GetWritePayload()
        {
            return GetPayloadBytes(_networkConfiguration);
        }
        /// <summary>
        /// Gets instance of command result from result bytes.
        /// </summary>
        /// <param name="resultBytes">Result bytes to parse for command result.</param>
        /// <returns>Instance of network config command result.</returns>
        public override ICommandResult<NetworkConfiguration> GetResult(byte[] resultBytes)
        {
            ValidateHeaderBytes(resultBytes);

            var result = new CommandResultNetworkConfig();
            result.ParseResultBytes(resultBytes);

            return result;
        }
        /// <summary>
        /// Gets bytes for network config.
        /// </summary>
        /// <param name="data">Data containing values for network config.</param>
        /// <returns>Network config bytes.</returns>
        private byte[] GetPayloadBytes(NetworkConfiguration data)
        {
            // The base buffer is sized by WriteRequestPayloadLen (61 here), and any field not
            // copied below stays zero.
            var bytes = base.GetWritePayload();

            byte settingType = (byte)(IsWireless ? 0 : 1); //0 = WIFI, 1 = LAN

            // Flag byte layout: bit 0 is the setting type, bit 1 is enabled, bits 2-3 are the
            // addressing mode, bit 4 is IPv4 DHCP and bit 5 is IPv6 DHCP. For example, LAN,
            // enabled, mode value 1 and no DHCP gives 1 | 2 | 4 = 0x07.
            byte networkEnabledBits = (byte)(data.NetworkEnabled ? 1 << 1 : 0);

            // Only mode values 0 to 3 fit in the two bits, because the shifted value is not
            // masked.
            byte IPAddressingModeBits = (byte)((int)data.IPAddressingMode << 2);

            byte IPv4DHCPEnabledBits = (byte) (data.IPv4DHCPEnabled ? 1 << 4 : 0);
            byte IPv6DHCPEnabledBits = (byte) (data.IPv6DHCPEnabled ? 1 << 5 : 0);
            bytes[0] = (byte)(settingType | (byte)(networkEnabledBits | IPAddressingModeBits | IPv4DHCPEnabledBits | IPv6DHCPEnabledBits));

            // A null address leaves its slot as zeros. Exactly 4 bytes are copied, so the address
            // must supply at least 4 bytes.
            if (data.IPv4Address != null)
            {
                System.Array.Copy(data.IPv4Address.GetAddressBytes(), 0, bytes, 1, 4);
            }
            if (data.IPv4SubnetMask != null)
            {
                System.Array.Copy(data.IPv4SubnetMask.GetAddressBytes(), 0, bytes, 5, 4);
            }
            if (data.IPv4DefaultGateway != null)
            {
                System.Array.Copy(data.IPv4DefaultGateway.GetAddressBytes(), 0, bytes, 9, 4);
            }
            // The IPv6 slots start at 13, 29 and 45, each 16 bytes long, so the last one ends at
            // byte 61, the end of the payload.
            if (data.IPv6Address != null)
            {
                System.Array.Copy(data.IPv6Address.GetAddressBytes(), 0, bytes, 13, 16);
            }
            if (data.IPv6SubnetMask != null)
            {
                System.Array.Copy(data.IPv6SubnetMask.GetAddressBytes(), 0, bytes, 29, 16);
            }
            if (data.IPv6DefaultGateway != null)
            {
                System.Array.Copy(data.IPv6DefaultGateway.GetAddressBytes(), 0, bytes, 45, 16);
            }
            return bytes;
        }
    }
}
