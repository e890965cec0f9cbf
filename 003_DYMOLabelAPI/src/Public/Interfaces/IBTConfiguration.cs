namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>
    /// Bluetooth discoverability settings.
    /// </summary>
    public enum EBTDiscoverablity
    {
        Discoverable,
        Limited,
        NotDiscoverable
    }

    /// <summary>
    /// Both methods return null on query failure, so check for null before use.
    /// </summary>
    public interface IBTConfiguration
    {
        /// <summary>
        /// Gets the current Bluetooth configuration
        /// </summary>
        /// <returns>Current Bluetooth configuration</returns>
        EBTDiscoverablity? GetDiscoverablity();

        /// <summary>
        /// sets the current Bluetooth configuration to the specifiec value
        /// </summary>
        /// <param name="disc">new configuration</param>
        /// <returns>configuration after the set operation.  Null upon a query failure</returns>
        EBTDiscoverablity? SetDiscoverablity(EBTDiscoverablity disc);
    }
}
