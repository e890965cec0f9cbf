namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>
    /// Wireless mode of the printer.
    /// </summary>
    public enum EAPMode
    {
        Off,
        StationMode,
        APMode,
        MultiMode
    }

    /// <summary>
    /// Both methods return null when the query fails.
    /// </summary>
    public interface IAPMode
    {
        /// <summary>
        /// Gets the current AP mode
        /// </summary>
        /// <returns>Current AP mode</returns>
        EAPMode? GetAPMode();

        /// <summary>
        /// Sets the current access point to the specified value
        /// </summary>
        /// <param name="mode">the new AP mode</param>
        /// <returns>the AP mode after the set operation, useful to determine if the
        /// device remained in AP/Station mode.  Null if something failed</returns>
        EAPMode? SetAPMode(EAPMode mode);
    }
}
