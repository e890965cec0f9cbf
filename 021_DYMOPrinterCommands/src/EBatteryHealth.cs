/*
 * Battery health codes, taken from the high nibble of the battery byte.
 */
namespace DYMO.PrinterCommands
{
    public enum EBatteryHealth
    {
        NoInfo = 0x00,
        Healthy = 0x01,
        MidLife = 0x02,
        NeedsReplacement = 0x03
    }
}
