/*
 * Cutter state codes; zero means no cutter is present.
 */
namespace DYMO.PrinterCommands
{
    public enum ECutterStatus
    {
        NoCutterPresent = 0x00,
        Idle = 0x01,
        Cutting = 0x02,
        Cleaning = 0x03,
        Jammed = 0x04
    }
}
