namespace DYMO.PrinterCommands
{
    /// <summary>
    /// LAN network configuration command.
    /// </summary>
    public class CommandLANConfig : BaseNetworkConfigCommand
    {
        /// <summary>
        /// False selects setting type 1 (LAN) in bit 0 of the flag byte.
        /// </summary>
        public override bool IsWireless
        {
            get { return false; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLANConfig" /> class.
        /// </summary>
        /// <param name="commandDirection">Direction of data flow.</param>
        /// <param name="networkConfig">Network configuration to use when doing a WRITE.</param>
        private CommandLANConfig(CommandDirection commandDirection, NetworkConfiguration networkConfig)
            : base(ControlCommandParameters(0x7000), commandDirection, networkConfig)
        {
        }

        /// <summary>
        /// Gets read instance of lan config command.
        /// </summary>
        /// <returns>LAN config command to read.</returns>
        public static CommandLANConfig GetReadCommand()
        {
            // A read sends no payload, so no configuration is needed.
            return new CommandLANConfig(CommandDirection.Read, null);
        }
        /// <summary>
        /// Gets write instance of lan config command.
        /// </summary>
        /// <param name="wiFiNetworkConfig">Network config to apply to printer.</param>
        /// <returns>Wifi config command to write.</returns>
        public static CommandLANConfig GetWriteCommand(NetworkConfiguration wiFiNetworkConfig)
        {
            return new CommandLANConfig(CommandDirection.Write, wiFiNetworkConfig);
        }
    }
}
