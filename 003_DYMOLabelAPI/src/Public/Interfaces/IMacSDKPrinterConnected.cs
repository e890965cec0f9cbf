namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>
    /// Connection check that may look for the printer again before answering.
    /// </summary>
    public interface IMacSDKPrinterConnected
    {
        /// <summary>
        /// Returns the current connection status (after potentially re-checking for a 
        /// printer). 
        /// </summary>
        /// <returns>true if connected</returns>
        bool GetCurrentConnectionStatus();
    }
}
