using DYMO.LabelAPI.Printers;

namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>
    /// SetLANConfiguration returns 1 on success and 0 on error, not a bool.
    /// </summary>
    public interface ILANConfiguration
    {
        /// <summary>
        /// Gets the current LAN Configuration
        /// </summary>
        /// <returns>Current LAN configuration</returns>
        LANConfiguration GetLANConfiguration();

        /// <summary>
        /// sets the current LAN configuration to the specification
        /// </summary>
        /// <param name="configuration">new configuration</param>
        /// <returns>1 if success, 0 for errors</returns>
        int SetLANConfiguration(LANConfiguration configuration);
        
    }
}
