/*
 * Decoded WiFi module version reply; GitHash holds hyphen-separated hex text, not raw bytes.
 */
namespace DYMO.PrinterCommands
{
    public class WiFiVersion
    {
        public string FirmwareVersion { get; set; }

        public string HardwareVersion { get; set; }

        public short ProductID { get; set; }

        public short TeamCityBuildNumber { get; set; }

        public string GitHash { get; set; }
    }
}
