/*
 * External power supply presence, taken from the low nibble of the power byte.
 */
namespace DYMO.PrinterCommands
{
    public enum EPowerSupply
    {
        Unknown = 0x00,
        Present = 0x01,
        NotPresent = 0x02
    }
}
