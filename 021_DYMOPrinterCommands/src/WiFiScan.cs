/*
 * Single flag that CommandWiFiScan exchanges in one payload byte.
 */
namespace DYMO.PrinterCommands
{
    public class WiFiScan
    {
        public bool InProgress { get; set; }
    }
}
