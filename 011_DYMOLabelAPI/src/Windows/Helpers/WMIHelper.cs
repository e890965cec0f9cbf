using System.Linq;
using System.Management;

namespace DYMO.LabelAPI.Windows.Helpers
{
    /// <summary>
    /// Printer port facts read from WMI (Win32_Printer, Win32_TCPIPPrinterPort).
    /// </summary>
    internal static class WMIHelper
    {
        /// <summary>
        /// The port of the printer with this name; null when no printer has the name.
        /// </summary>
        public static string GetPortName(string printerName)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT * from Win32_Printer"))
            {
                return searcher.Get().Cast<ManagementObject>()
                    .FirstOrDefault(p => p.GetPropertyValue("Name").ToString() == printerName)?
                    .GetPropertyValue("PortName")?.ToString();
            }
        }

        /// <summary>
        /// The host address of a TCP/IP printer port; null for a port that is not TCP/IP.
        /// </summary>
        public static string GetHostName(string portName)
        {
            // Backslashes and quotes are escaped so the port name cannot break the quoted WQL string.
            var escapedPortName = portName.Replace("\\", "\\\\").Replace("\"", "\\\"");
            using (var searcher = new ManagementObjectSearcher($"SELECT * from Win32_TCPIPPrinterPort WHERE name = \"{escapedPortName}\""))
            {
                return searcher.Get().Cast<ManagementObject>().FirstOrDefault()?.GetPropertyValue("HostAddress")?.ToString();
            }
        }
    }
}
