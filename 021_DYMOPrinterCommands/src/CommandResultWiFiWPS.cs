/*
 * Result type for the WPS write; its parser reads no bytes and sets nothing.
 */
namespace DYMO.PrinterCommands
{
    public class CommandResultWiFiWPS : CommandResult<WiFiWPS>
    {
        public override void ParseResultBytes(byte[] rawBytes)
        {
        }
    }
}
