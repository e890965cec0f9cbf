using System.Net.NetworkInformation;
using System.Text;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Hardware config command.
    /// </summary>
    public class CommandHardwareConfig : ControlCommand<WiFiHardwareConfiguration>
    {
        /// <summary>
        /// Hardware config.
        /// </summary>
        private readonly WiFiHardwareConfiguration _hardwareConfiguration;

        /// <summary>
        /// Wifi config command.
        /// </summary>
        /// <param name="commandDirection">Direction of data flow.</param>
        /// <param name="hardwareConfig">Hardware config to use when doing a WRITE.</param>
        private CommandHardwareConfig(CommandDirection commandDirection, WiFiHardwareConfiguration hardwareConfig)
            : base(ControlCommandParameters(), commandDirection)
        {
            // Null for read commands; it is only used for the write payload.
            _hardwareConfiguration = hardwareConfig;
        }

        /// <summary>
        /// Gets control command parameters.
        /// </summary>
        /// <returns>Data parameters.</returns>
        private static ControlCommandParameters ControlCommandParameters()
        {
            // The 34-byte payload is a 14-byte serial number, a 14-byte hardware version and a
            // 6-byte MAC address.
            return new ControlCommandParameters
            {
                ObjectId = 28673,
                AutoDetermineResponseLength = false,
                RequiresLock = true,
                ReadRequestPayloadLen = 0,
                ReadResponsePayloadLen = 34,
                WriteRequestPayloadLen = 34,
                WriteResponsePayloadLen = 0
            };
        }
        /// <summary>
        /// Gets read instance of wifi config command.
        /// </summary>
        /// <returns>Wifi config command to read all wifi config.</returns>
        public static CommandHardwareConfig GetReadCommand()
        {
            return new CommandHardwareConfig(CommandDirection.Read, null);
        }
        /// <summary>
        /// Gets write instance of wifi config command.
        /// </summary>
        /// <param name="hardwareConfig">Network hardware config to apply to printer.</param>
        /// <returns>Wifi config command to write hardware config.</returns>
        public static CommandHardwareConfig GetWriteCommand(WiFiHardwareConfiguration hardwareConfig)
        {
            return new CommandHardwareConfig(CommandDirection.Write, hardwareConfig);
        }
        /// <summary>
        /// Gets simulated data for hardware config so you don't have to send it to the printer to create a response.
        /// </summary>
        /// <returns>Simulated data for wifi hardware config.</returns>
        public WiFiHardwareConfiguration GetSimulatedData()
        {
            // The strings are short enough to fit their 14-byte fields.
            return new WiFiHardwareConfiguration
            {
                USBSerialNumber = "ABCD",
                HardwareVersion = "1.2.3",
                WiredMacAddress = PhysicalAddress.Parse("000102030405")
            };
        }
        /// <summary>
        /// Gets simulated bytes for hardware config so you don't have to send it to the printer to create something for unit tests.
        /// </summary>
        /// <returns>Simulated bytes for hardware config.</returns>
        public byte[] GetSimulatedBytes()
        {
            return AddHeaderPrefix(GetPayloadBytes(GetSimulatedData()));
        }
        /// <summary>
        /// Gets hardware config bytes for WRITE request.
        /// </summary>
        /// <returns>Hardware config bytes.</returns>
        protected override byte[] GetWritePayload()
        {
            return GetPayloadBytes(_hardwareConfiguration);
        }
        /// <summary>
        /// Gets instance of command result from result bytes.
        /// </summary>
        /// <param name="resultBytes">Result bytes to parse for command result.</param>
        /// <returns>Instance of wifi hardware config command result.</returns>
        public override ICommandResult<WiFiHardwareConfiguration> GetResult(byte[] resultBytes)
        {
            ValidateHeaderBytes(resultBytes);

            var result = new CommandResultHardwareConfig();
            result.ParseResultBytes(resultBytes);

            return result;
        }
        /// <summary>
        /// Gets bytes for hardware config.
        /// </summary>
        /// <param name="data">Data containing values for hardware config.</param>
        /// <returns>Hardware config bytes.</returns>
        private byte[] GetPayloadBytes(WiFiHardwareConfiguration data)
        {
            var bytes = base.GetWritePayload();

            int index = 0;
            // The encoded text is copied as is. Shorter strings are padded by the zeros already in
            // the buffer. A value over 14 bytes runs into the next field, or throws once it passes
            // the 34-byte buffer.
            Encoding.UTF8.GetBytes(data.USBSerialNumber).CopyTo(bytes, index);
            index += 14;
            Encoding.UTF8.GetBytes(data.HardwareVersion).CopyTo(bytes, index);
            index += 14;
            // The MAC address starts at offset 28, and its 6 bytes end exactly at 34.
            data.WiredMacAddress.GetAddressBytes().CopyTo(bytes, index);

            return bytes;
        }
    }
}
