using System.Net.NetworkInformation;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// Network details for WiFi available networks command result.
    /// </summary>
    public class WiFiAvailableNetworkDetails
    {
        /// <summary>
        /// Gets or sets Basic Service Set Identifier or MAC address for wifi.
        /// <para>For more info see http://en.wikipedia.org/wiki/Service_set_%28802.11_network%29#Basic_service_set_identifier_.28BSSID.29</para>
        /// </summary>
        public PhysicalAddress BSSID { get; set; }
        /// <summary>
        /// Gets or sets channel.
        /// </summary>
        public byte Channel { get; set; }
        /// <summary>
        /// Gets or sets BSS type.
        /// </summary>
        public EDetailsBSSType BSSType { get; set; }
        /// <summary>
        /// Gets or sets signal strength.
        /// </summary>
        public byte SignalStrength { get; set; }
        /// <summary>
        /// Gets or sets authentication mode.
        /// </summary>
        public EDetailsAuthenticationModeScanResult AuthenticationMode { get; set; }
        /// <summary>
        /// Gets or sets encryption type.
        /// </summary>
        public EDetailsEncryptionType EncryptionType { get; set; }
        /// <summary>
        /// Gets or sets history position.
        /// </summary>
        public byte HistoryPosition { get; set; }
        /// <summary>
        /// Gets or sets SSID, or name of the wifi network.
        /// </summary>
        public string SSID { get; set; }
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// True if the specified object is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            // Equality uses BSSID only, so entries with the same BSSID but a different SSID or
            // channel compare equal. For example, the three simulated networks share one BSSID and
            // are all equal.
            WiFiAvailableNetworkDetails details = obj as WiFiAvailableNetworkDetails;
            return details != null && this.Equals(details);
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="other">The object to compare with the current object. </param><filterpriority>2</filterpriority>
        private bool Equals(WiFiAvailableNetworkDetails other)
        {
            return object.Equals(this.BSSID, other.BSSID);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Hashes only BSSID, matching Equals, so entries that compare equal also share a hash.
            return this.BSSID == null ? 0 : this.BSSID.GetHashCode();
        }
    }
}
