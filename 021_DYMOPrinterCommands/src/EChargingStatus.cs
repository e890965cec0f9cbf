/*
 * Charging state codes, taken from the high nibble of the power byte.
 */
namespace DYMO.PrinterCommands
{
    public enum EChargingStatus
    {
        NotApplicable = 0x00,
        Charging = 0x01,
        TrickleCharging = 0x02,
        ChargingFailure = 0x03
    }
}
