/*
 * Print engine state codes; zero means idle.
 */
namespace DYMO.PrinterCommands
{
    public enum EPrintStatus
    {
        Idle = 0x00,
        Printing = 0x01,
        Error = 0x02,
        Cancel = 0x03,
        Busy = 0x04,
        Unlock = 0x05
    }
}
