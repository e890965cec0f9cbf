/*
 * Result type for the WiFi connect write; its parser reads no bytes and sets nothing.
 */
namespace DYMO.PrinterCommands
{
    public class CommandResultWiFiConnect : CommandResult<WiFiConnect>
    {
        public override void ParseResultBytes(byte[] rawBytes)
        {
        }
    }
}
