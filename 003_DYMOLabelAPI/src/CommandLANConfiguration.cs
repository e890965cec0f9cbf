/*
 * Builds read and write requests for a printer's static LAN settings, supplying object id 0x4000,
 * a control byte, a message length and a payload through the CommandSubProtocol overrides.
 * Instances come only from GetReadCommand or GetWriteCommand, which fix the read flag and the
 * configuration, and every property then branches on that flag. A reply of 61 bytes is decoded by
 * GetResult into a CommandResultLANConfiguration.
 */
namespace DYMO.LabelAPI
{
    /// <summary>
    /// This class is used for create command requests to DYMO printers with Ethernet deivce  
    /// </summary>
    internal class CommandLANConfiguration : CommandSubProtocol
    {
        #region private

        private bool _isRead;
        private LANConfiguration _lanConfiguration;

        private CommandLANConfiguration(bool isRead, LANConfiguration lanConfig)
        {
            _isRead = isRead;
            _lanConfiguration = lanConfig;
        }

        #endregion

        #region public

        /// <summary>
        /// This method will create a read request for the the ethernet device static configuration
        /// </summary>
        public static CommandLANConfiguration GetReadCommand()
        {
            // A read carries no configuration, and the null is never touched because Payload only
            // packs bytes when the read flag is false.
            return new CommandLANConfiguration(true, null); 
        }

        /// <summary>
        /// This method will create a write request for the the ethernet device static configuration
        /// </summary>
        public static CommandLANConfiguration GetWriteCommand(LANConfiguration lanConfig)
        {
            // lanConfig must not be null, since GetWriteBytes dereferences it when Payload is
            // read.
            return new CommandLANConfiguration(false, lanConfig);
        }

        public override int ResponseLength { get { return 61; } }

        public override short ObjectID { get { return 0x4000; } }

        public override byte ControlByte
        {
            get
            {
                if(_isRead)
                    return 0x00;
                else
                    return 0x01;
            }
        }

        public override byte MessageLength
        {
            get
            {
                if (_isRead)
                    return 4; // READ length
                else
                    return 65; // Write length
            }
        }

        public override byte[] Payload
        {
            get
            {
                if (_isRead)
                    return GetReadBytes();
                else
                    return GetWriteBytes();
            }
        }

        public override CommandResult GetResult(byte[] resultBytes)
        {
            CommandResultLANConfiguration lanResultWrapper = new CommandResultLANConfiguration();
            lanResultWrapper.SetRawBytes(resultBytes);
            return lanResultWrapper;
        }

        #endregion

        #region privates

        private byte[] GetReadBytes()
        {
            return new byte[] { };
        }
        private byte[] GetWriteBytes()
        {
            byte[] lanBytes = new byte[61];

            byte lanControl = 0x01; // lan part
            // Bit 0 is always set, bit 1 is network enabled, bits 2–3 are the addressing mode, bit
            // 4 is IPv4 DHCP and bit 5 is IPv6 DHCP. For example, enabled with mode value 1, IPv4
            // DHCP off and IPv6 DHCP on gives 0x01|0x02|0x04|0x20 = 0x27.
            lanControl |= (byte)((_lanConfiguration.NetworkEnabled ? 0x01 : 0x00) << 1);
            lanControl |= (byte)((int)_lanConfiguration.IPAddressingMode << 2);
            lanControl |= (byte)((_lanConfiguration.IPv4DHCPEnabled ? 0x01 : 0x00) << 4);
            lanControl |= (byte)((_lanConfiguration.IPv6DHCPEnabled ? 0x01 : 0x00) << 5);

            lanBytes[0] = lanControl;

            // Static IPv4 settings fill three 4-byte fields at offsets 1, 5 and 9, the layout
            // CommandResultLANConfiguration reads back. With DHCP enabled these bytes stay zero.
            if (!_lanConfiguration.IPv4DHCPEnabled)
            {
                // copy bytes
                System.Array.Copy(_lanConfiguration.IPv4Address.GetAddressBytes(), 0, lanBytes, 1, 4);
                System.Array.Copy(_lanConfiguration.IPv4SubnetMask.GetAddressBytes(), 0, lanBytes, 5, 4);
                System.Array.Copy(_lanConfiguration.IPv4DefaultGateway.GetAddressBytes(), 0, lanBytes, 9, 4);
            }

            return lanBytes;
        }

        #endregion
    }
}
