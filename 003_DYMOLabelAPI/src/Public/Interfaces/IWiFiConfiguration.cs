using DYMO.PrinterCommands;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>
    /// Extends the wired network contract with wireless setup, joining, scanning and WPS pairing;
    /// every call is asynchronous and goes to the printer.
    /// </summary>
    public interface IWiFiConfiguration : ILANConfiguration
    {
        /// <summary>
        /// This function queries the printer and retrieves the current network configuration value.
        /// </summary>
        Task<NetworkConfiguration> GetWiFiNetworkConfiguration();

        /// <summary>
        /// This function sets the printer network configuration to the value passed in.
        /// </summary>
        Task<bool> SetWiFiNetworkConfiguration(NetworkConfiguration configuration);

        /// <summary>
        /// This function queries the printer and retrieves the current WiFi status value.
        /// </summary>
        Task<WiFiStatus> GetWiFiStatus();

        /// <summary>
        /// This function queries the printer and retrieves the current WiFi setup value.
        /// </summary>
        Task<WiFiSetup> GetWiFiSetup();

        /// <summary>
        /// This function sets the printer Wi-Fi configuration.
        /// Optionally may be passed the paths to the root and user certificates being placed on the printer. If a certificate
        /// is needed for authentication and the paths are not included in the function call, the certificates may be set up
        /// via the PublishFileToPrinter() call and then connecting to the network.
        /// </summary>
        Task<bool> ConnectToWiFiNetwork(WiFiSetup setup, NetworkConfiguration config, string caCertificatePath, string userCertificatePath, string userCertificateKeyPath);

        /// <summary>
        /// This function disconnects from the current network by its service name.
        /// </summary>
        /// <param name="ssid">Network name</param>
        Task<bool> DisconnectFromNetwork(string ssid);

        /// <summary>
        /// This function retrieves the list of available networks in the vicinity.
        /// </summary>
        Task<IEnumerable<WiFiAvailableNetworkDetails>> GetAvailableNetworks();

        /// <summary>
        /// This function attempts to connect to the network using PIN-based WPS pairing.
        /// </summary>
        Task<bool> ConnectByWps(uint? pin);
    }
}
