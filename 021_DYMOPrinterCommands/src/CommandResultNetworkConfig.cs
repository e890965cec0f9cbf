using System;
using System.Diagnostics;
using System.Net;
using System.Text;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Command result for network configuration.
    /// </summary>
    public class CommandResultNetworkConfig : ControlCommandResult<NetworkConfiguration>
    {
        /// <summary>
        /// Parses result bytes.
        /// </summary>
        /// <param name="rawBytes">Bytes to parse.</param>
        public override void ParseResultBytes(byte[] rawBytes)
        {
            // Offsets are the writer's offsets shifted past the response header.
            int index = HeaderSize;
            Result = new NetworkConfiguration();

            byte flags = rawBytes[index];
            // These masks mirror the bit layout used in BaseNetworkConfigCommand. Bit 0, the
            // setting type, is not read back.
            Result.NetworkEnabled = ((flags & 0x02) >> 1) == 1;
            // Any two-bit value 0 to 3 is converted, even one the enum does not define.
            Result.IPAddressingMode = (EIPAddressingMode)Enum.ToObject(typeof(EIPAddressingMode), (flags & 0x0C) >> 2);
            Result.IPv4DHCPEnabled = ((flags & 0x10) >> 4) == 1;
            Result.IPv6DHCPEnabled = ((flags & 0x20) >> 5) == 1;
            index++;

            Result.IPv4Address = GetIPv4Address(rawBytes, index);
            index += 4;
            Result.IPv4SubnetMask = GetIPv4Address(rawBytes, index);
            index += 4;
            Result.IPv4DefaultGateway = GetIPv4Address(rawBytes, index);
            index += 4;
            Result.IPv6Address = GetIPv6Address(rawBytes, index);
            index += 16;
            Result.IPv6SubnetMask = GetIPv6Address(rawBytes, index);
            index += 16;
            Result.IPv6DefaultGateway = GetIPv6Address(rawBytes, index);
        }
        /// <summary>
        /// Gets IP v4 address from command bytes.
        /// </summary>
        /// <param name="bytes">Command result bytes containing IP.</param>
        /// <param name="index">Starting index where we should look for IP.</param>
        /// <returns>IP address from command bytes.</returns>
        private IPAddress GetIPv4Address(byte[] bytes, int index)
        {
            // Array.Copy throws if fewer than 4 bytes remain after index.
            byte[] buffer = new byte[4];
            Array.Copy(bytes, index, buffer, 0, 4);
            return new IPAddress(buffer);
        }
        /// <summary>
        /// Gets IP v6 address from command bytes.
        /// </summary>
        /// <param name="bytes">Command result bytes containing IP.</param>
        /// <param name="index">Starting index where we should look for IP.</param>
        /// <returns>IP address from command bytes.</returns>
        private IPAddress GetIPv6Address(byte[] bytes, int index)
        {
            byte[] buffer = new byte[16];
            Array.Copy(bytes, index, buffer, 0, 16);
            return new IPAddress(buffer);
        }
        /// <summary>
        /// Print all of the network data in a string.
        /// </summary>
		[Conditional("DEBUG")]
		private void DebugParseResult()
		{
		    // The Conditional attribute removes calls to this method from non-DEBUG builds.
		    var sb = new StringBuilder();
		    sb.AppendLine("======Parsed network (WIFI or LAN) config======");

		    sb.AppendLine(string.Format("Network enabled: {0}", Result.NetworkEnabled));
		    sb.AppendLine(string.Format("IP addressing mode: {0}", Result.IPAddressingMode));
		    sb.AppendLine(string.Format("IPv4 DHCP enabled: {0}", Result.IPv4DHCPEnabled));
		    sb.AppendLine(string.Format("IPv6 DHCP enabled: {0}", Result.IPv6DHCPEnabled));
		    sb.AppendLine(string.Format("IPv4 address: {0}", Result.IPv4Address));
		    sb.AppendLine(string.Format("IPv4 subnet mask: {0}", Result.IPv4SubnetMask));
		    sb.AppendLine(string.Format("IPv4 default gateway: {0}", Result.IPv4DefaultGateway));
		    sb.AppendLine(string.Format("IPv6 address: {0}", Result.IPv6Address));
		    sb.AppendLine(string.Format("IPv6 subnet mask: {0}", Result.IPv6SubnetMask));
		    sb.AppendLine(string.Format("IPv6 default gateway: {0}", Result.IPv6DefaultGateway));

		    sb.AppendLine("======================================");
		    sb.AppendLine();
		}
    }
}
