/*
 * WPS switch and optional PIN; a null Pin is sent as 0xFFFFFFFF.
 */
namespace DYMO.PrinterCommands
{
    public class WiFiWPS
    {
        public bool WPSEnabled { get; set; }

        public uint? Pin { get; set; }
    }
}
