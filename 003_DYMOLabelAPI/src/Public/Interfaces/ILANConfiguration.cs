using System.Threading.Tasks;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface ILANConfiguration
    {
        /// <summary>
        /// Gets the current LAN Configuration
        /// </summary>
        /// <returns>Current LAN configuration</returns>
        Task<NetworkConfiguration> GetLANConfiguration();

        /// <summary>
        /// sets the current LAN configuration to the specification
        /// </summary>
        /// <param name="configuration">new configuration</param>
        /// <returns>true on success</returns>
        Task<bool> SetLANConfiguration(NetworkConfiguration configuration);
        
    }
}
