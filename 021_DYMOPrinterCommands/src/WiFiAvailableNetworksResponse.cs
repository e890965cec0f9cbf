namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Wifi available networks command response.
    /// </summary>
    public class WiFiAvailableNetworksResponse
    {
        /// <summary>
        /// Gets or sets total frames.
        /// </summary>
        public int TotalFrames { get; set; }
        /// <summary>
        /// Gets or sets number of networks.
        /// </summary>
        public int NumNetworks { get; set; }
        /// <summary>
        /// Gets or sets network details.
        /// </summary>
        public WiFiAvailableNetworkDetails[] NetworkDetails { get; set; }
    }
}
