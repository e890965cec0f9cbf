namespace DYMO.LabelAPI
{
    /// <summary>
    /// The type of connection between the printer and the system.
    /// </summary>
    public enum ConnectionType
    {
        #region Members
        /// <summary> No value. </summary>
        Unknown,
        /// <summary> Wired Ethernet (IP) connection. </summary>
        Ethernet,
        /// <summary> Wireless 802.11 connection. </summary>
        Wifi,
        /// <summary> Raw TCP Socket connection. </summary>
        Tcp,
        /// <summary> USB connection. </summary>
        Usb,
        /// <summary> Bluetooth connection. </summary>
        Bluetooth,
        #endregion
    }
}
