namespace DYMO.LabelAPI.Printers
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Configuration parameters for the Bluetooth radio on MLS. 
    /// </summary>
    /// <remarks>
    /// Use MlsDevice.GetWirelessConfig to get the current configuration, change some or all of the values, and call 
    /// MlsDevice.SetWirelessConfig to send the values to the printer.
    /// </remarks>
    public class MlsBluetoothConfig
    {
        /// <summary>
        /// Bitmask of RadioEnabled in the configuration setting
        /// </summary>
        private const byte BITMASK_RADIO = 0x01;

        /// <summary>
        /// Bitmask of Discoverability in the configuration setting
        /// </summary>
        private const byte BITMASK_DISCOVER = 0x06;

        /// <summary>
        /// Bitmask of AutoLaunch in the configuration setting
        /// </summary>
        private const byte BITMASK_AUTOLAUNCH = 0x08;

        /// <summary>
        /// Bitmask of OobPairingEnabled in the configuration setting
        /// </summary>
        private const byte BITMASK_OOB = 0x10;

        /// <summary>
        /// Controls the printer's Bluetooth radio. Set to false to disable the radio. When the radio is disabled, the printer
        /// cannot use Bluetooth for communication. There is little need to disable the radio, but the option is provided for completeness.
        /// </summary>
        public bool RadioEnabled { get; set; }

        /// <summary>
        /// Controls how the printer advertises itself on Bluetooth. Use this setting to force the printer to pair
        /// only with devices that know its name.
        /// </summary>
        public MlsDiscoverability Discoverability { get; set; }

        /// <summary>
        /// Controls how the printer launches the Bluetooth connection. Set to true to show the "waiting for connection" 
        /// screen when the printer connects to a device. With this enabled, you can start the connection on a device and 
        /// watch for the printer's reaction to confirm manually that you are connecting to the correct printer. Set to false 
        /// and the printer will not show this screen. Any connection will be accepted on the first try, no questions asked.
        /// </summary>
        public bool AutoLaunchEnabled { get; private set; }

        /// <summary>
        /// Controls whether the printer allows out-of-band (OOB) pairing. OOB pairing is not supported, and this setting should be 
        /// left as false (the default value).
        /// </summary>
        public bool OobPairingEnabled { get; private set; }

        // First reserved byte is ignored.

        /// <summary>
        /// A set of characters reserved for future use.
        /// </summary>
        public string LocationDomain { get; private set; }

        /// <summary>
        /// How long, in seconds, the printer will scan for devices immediately after startup. 
        /// When you turn on the printer with the button, it will wait this number of seconds and then scan for a device 
        /// before entering a power-saving state.
        /// </summary>
        public int StartupScanTimeout { get; private set; }

        /// <summary>
        /// How long, in seconds, the pairing mode will last after pairing mode is triggered from the front panel. Set to zero 
        /// to give an unlimited amount of time to pair.
        /// </summary>
        public int DiscoverabilityTimeout { get; private set; }

        /// <summary>
        /// How long, in seconds, the printer will wait before automatically disconnecting from a client. Set to zero to wait 
        /// indefinitely for the client to disconnect.
        /// </summary>
        public int AutoDisconnectTimeout { get; private set; }


        /// <summary>
        /// The 10-byte layout is: byte 0 holds the flags, byte 1 is skipped, bytes 2-3 hold
        /// LocationDomain as UTF-8, then three UInt16 timeouts at offsets 4, 6 and 8 in the host's
        /// byte order.
        /// </summary>
        public MlsBluetoothConfig(byte[] config)
        {
            if (config == null || config.Length != 10)
            {
                throw new ArgumentException("config array should be 10 bytes long", "config");
            }

            RadioEnabled = (config[0] & BITMASK_RADIO) != 0;
            // Bits 1-2 hold the discoverability value, 0 to 3; for example 0x05 gives radio on and
            // value 2.
            Discoverability = (MlsDiscoverability)((config[0] & BITMASK_DISCOVER) >> 1);
            AutoLaunchEnabled = (config[0] & BITMASK_AUTOLAUNCH) != 0;
            OobPairingEnabled = (config[0] & BITMASK_OOB) != 0;

            // Two bytes that are not valid UTF-8 decode to replacement characters, so the string
            // read back may not give the same bytes.
            LocationDomain = Encoding.UTF8.GetString(config, 2, 2);

            // Timeouts range from 0 to 65535 seconds.
            StartupScanTimeout = BitConverter.ToUInt16(config, 4);
            DiscoverabilityTimeout = BitConverter.ToUInt16(config, 6);
            AutoDisconnectTimeout = BitConverter.ToUInt16(config, 8);
        }

        /// <summary>
        /// Gives the inverse of the constructor's layout; byte 1 is always written as zero.
        /// </summary>
        public byte[] ToArray()
        {
            byte[] result = new byte[10];
            if (RadioEnabled)
            {
                result[0] |= BITMASK_RADIO;
            }

            if (AutoLaunchEnabled)
            {
                result[0] |= BITMASK_AUTOLAUNCH;
            }

            if (OobPairingEnabled)
            {
                result[0] |= BITMASK_OOB;
            }

            // Only the low two bits of Discoverability stay inside mask 0x06; higher values spill
            // into the AutoLaunch and OOB bits.
            result[0] |= (byte)((byte)Discoverability << 1);
            // LocationDomain needs at least two characters, or GetBytes throws, and the two
            // characters must encode to two bytes in all.
            Encoding.UTF8.GetBytes(this.LocationDomain, 0, 2, result, 2);

            // GetBytes on an int yields four bytes, of which only the first two are copied. On a
            // little-endian host this keeps the low 16 bits, so 70000 is stored as 4464.
            Array.Copy(BitConverter.GetBytes(this.StartupScanTimeout), 0, result, 4, 2);
            Array.Copy(BitConverter.GetBytes(this.DiscoverabilityTimeout), 0, result, 6, 2);
            Array.Copy(BitConverter.GetBytes(this.AutoDisconnectTimeout), 0, result, 8, 2);

            return result;
        }
    }
}
