/*
 * Battery charge state codes, taken from the low nibble of the battery byte.
 */
namespace DYMO.PrinterCommands
{
    public enum EBatteryStatus
    {
        UnknownNotInstalled = 0x00,
        Ok = 0x01,
        Low = 0x02,
        CriticallyLow = 0x03,
        TooLowEmpty = 0x04
    }
}
