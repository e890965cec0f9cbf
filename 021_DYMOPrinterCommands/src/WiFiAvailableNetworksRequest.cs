namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Wifi available networks command request parameters.
    /// </summary>
    public class WiFiAvailableNetworksRequest
    {
        /// <summary>
        /// Gets or sets max networks to read/gather list of all available wifi networks.
        /// </summary>
        public byte MaxNetworks { get; set; }
    }
}
