/*
 * Read and write commands for the wireless network configuration, built on
 * BaseNetworkConfigCommand with object id 20482 (0x5002). Read commands carry a null
 * configuration.
 */
namespace DYMO.PrinterCommands
{
    public class CommandWiFiNetworkConfig : BaseNetworkConfigCommand
    {
        private CommandWiFiNetworkConfig(CommandDirection commandDirection, NetworkConfiguration networkConfig) :
            base(ControlCommandParameters(20482), commandDirection, networkConfig)
        {
        }

        /// <summary>
        /// Marks this command as the wireless variant; it always returns true.
        /// </summary>
        public override bool IsWireless => true;

        public static CommandWiFiNetworkConfig GetReadCommand()
        {
            return new CommandWiFiNetworkConfig(CommandDirection.Read, null);
        }

        public static CommandWiFiNetworkConfig GetWriteCommand(NetworkConfiguration wiFiNetworkConfig)
        {
            return new CommandWiFiNetworkConfig(CommandDirection.Write, wiFiNetworkConfig);
        }
    }
}
