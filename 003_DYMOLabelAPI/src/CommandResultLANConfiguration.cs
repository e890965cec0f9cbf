/*
 * Decodes the 61-byte LAN configuration reply into a new LANConfiguration. Byte 0 is a flag byte.
 * The IPv4 address, mask and gateway follow at offsets 1, 5 and 9, and the IPv6 address, mask and
 * gateway at 13, 29 and 45. A helper copies each field out and builds an IPAddress from it.
 */
using DYMO.PrinterCommands;
using System;
using System.Net;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Command result for ethernet subprotocol communications.
    /// </summary>
    public class CommandResultLANConfiguration : CommandResult
    {
        public LANConfiguration LANConfiguration { get; private set; }

        public override void SetRawBytes(byte[] rawBytes)
        {
            int pointer = 0;

            LANConfiguration = new LANConfiguration();

            // LAN Configuration Control Byte
            var lanControl = rawBytes[pointer];
            // These masks mirror how CommandLANConfiguration packs the write flags, and bit 0 is
            // not read. For 0x27 they give network enabled, mode value 1, IPv4 DHCP off and IPv6
            // DHCP on.
            LANConfiguration.NetworkEnabled = (((lanControl & 0x02) >> 1) == 1);
            // Enum.ToObject accepts any value 0–3 from bits 2–3, even one the enum does not name.
            LANConfiguration.IPAddressingMode = (EIPAddressingMode)Enum.ToObject(typeof(EIPAddressingMode), ((lanControl & 0x0C) >> 2));
            LANConfiguration.IPv4DHCPEnabled = (((lanControl & 0x10) >> 4) == 1);
            LANConfiguration.IPv6DHCPEnabled = (((lanControl & 0x20) >> 5) == 1);
           
            pointer++;
            // IPv4 Address
            LANConfiguration.IPv4Address = GetIPv4Address(rawBytes, pointer);

            pointer = pointer + 4; // Almost 4 bytes of IPAddress
            // SubnetMask
            LANConfiguration.IPv4SubnetMask = GetIPv4Address(rawBytes,pointer);

            pointer = pointer + 4; // Almost 4 Bytes of SubnetMask
            // DefaultGateway
            LANConfiguration.IPv4DefaultGateway = GetIPv4Address(rawBytes, pointer);

            pointer = pointer + 4; // Almost 4 Bytes of default gateway
            // IPv6Address
             LANConfiguration.IPv6Address = GetIPv6Address(rawBytes, pointer);

            pointer = pointer + 16; // Almost 16 Bytes of IPv6 address
            // IPv6Mask
            LANConfiguration.IPv6SubnetMask = GetIPv6Address(rawBytes, pointer);

            pointer = pointer + 16; // Almost 16 Bytes of IPv6 mask
            //IPv6 default gateway
            LANConfiguration.IPv6DefaultGateway = GetIPv6Address(rawBytes, pointer);
        }

        #region "Private methods"

        /// <summary>
        /// Array.Copy throws ArgumentException if fewer than index+4 bytes exist, so a truncated
        /// reply fails here instead of yielding a partial address.
        /// </summary>
        private IPAddress GetIPv4Address(byte[] bytes, int index)
        {
            byte[] ipv4Bytes = new byte[4];
            System.Array.Copy(bytes, index, ipv4Bytes, 0, 4);
            return new IPAddress(ipv4Bytes);
        }
        private IPAddress GetIPv6Address(byte[] bytes, int index)
        {
            byte[] ipv6Bytes = new byte[16];
            System.Array.Copy(bytes, index, ipv6Bytes, 0, 16);
            return new IPAddress(ipv6Bytes);
        }

        #endregion
    }
}
