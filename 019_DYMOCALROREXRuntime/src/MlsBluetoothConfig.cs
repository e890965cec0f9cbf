/*
 * Converts a 10-byte Bluetooth configuration block to typed properties and back. The constructor
 * unpacks flag bits from byte 0, two ASCII characters from bytes 2–3, and three 16-bit timeouts
 * from bytes 4–9. ToArray packs the current values into a new array with the same layout and
 * leaves byte 1 zero.
 */
using System;
using System.Text;

namespace DYMO.CALROREX.Runtime
{
    public class MlsBluetoothConfig
    {
        private const byte BITMASK_RADIO = 0x01;
        /// <summary>
        /// 0x06 covers bits 1 and 2, so discoverability is a 2-bit value from 0 to 3.
        /// </summary>
        private const byte BITMASK_DISCOVER = 0x06;
        private const byte BITMASK_AUTOLAUNCH = 0x08;
        private const byte BITMASK_OOB = 0x10;

        public bool RadioEnabled { get; set; }
        public MlsDiscoverability Discoverability { get; set; }

        public bool AutoLaunchEnabled { get; private set; }
        public bool OobPairingEnabled { get; private set; }

        public string LocationDomain { get; private set; }

        public int StartupScanTimeout { get; private set; }
        public int DiscoverabilityTimeout { get; private set; }
        public int AutoDisconnectTimeout { get; private set; }

        public MlsBluetoothConfig(byte[] config)
        {
            if ((config == null) || (config.Length != 10))
            {
                throw new ArgumentException(
                    "config array should be 10 bytes long",
                    "config");
            }

            // Example: byte 0 = 0x0B sets radio (bit 0) and auto-launch (bit 3), and (0x0B & 0x06)
            // >> 1 gives discoverability 1.
            RadioEnabled = ((config[0] & BITMASK_RADIO) != 0);
            Discoverability = (MlsDiscoverability)((config[0] & BITMASK_DISCOVER) >> 1);
            AutoLaunchEnabled = ((config[0] & BITMASK_AUTOLAUNCH) != 0);
            OobPairingEnabled = ((config[0] & BITMASK_OOB) != 0);
            LocationDomain = Encoding.ASCII.GetString(config, 2, 2);
            StartupScanTimeout = BitConverter.ToUInt16(config, 4);
            DiscoverabilityTimeout = BitConverter.ToUInt16(config, 6);
            AutoDisconnectTimeout = BitConverter.ToUInt16(config, 8);
        }

        public byte[] ToArray()
        {
            byte[] config = new byte[10];

            if (RadioEnabled) { config[0] |= BITMASK_RADIO; }
            if (AutoLaunchEnabled) { config[0] |= BITMASK_AUTOLAUNCH; }
            if (OobPairingEnabled) { config[0] |= BITMASK_OOB; }

            config[0] |= ((byte)((byte)Discoverability << 1));
            // Throws if LocationDomain has fewer than two characters; only the first two are
            // written.
            Encoding.ASCII.GetBytes(LocationDomain, 0, 2, config, 2);
            // GetBytes of an int returns four bytes. Copying the first two keeps the low 16 bits
            // on a little-endian machine, so 300 becomes 0x2C, 0x01.
            Array.Copy(BitConverter.GetBytes(StartupScanTimeout), 0, config, 4, 2);
            Array.Copy(BitConverter.GetBytes(DiscoverabilityTimeout), 0, config, 6, 2);
            Array.Copy(BitConverter.GetBytes(AutoDisconnectTimeout), 0, config, 8, 2);

            return config;
        }
    }
}
