namespace DYMO.CALROREX
{
    /// <summary>
    /// Battery and connection state shown by the printer status icon: bars for the PnP and Neptune
    /// tape printers, levels for the MobileLabeler.
    /// </summary>
    public enum PnpPrinterStatus
    {
        Disconected,
        BatteryErrorGeneral,
        BatteryErrorNoUsbCurrent,
        Charging0Bars,
        Charging1Bar,
        Charging2Bars,
        Charging3Bars,
        NotCharging0Bars,
        NotCharging1Bar,
        NotCharging2Bars,
        NotCharging3Bars,
        BatteryLow,
        BatteryMid,
        BatteryHigh,
        BatteryFull,
        BatteryChargingLow,
        BatteryChargingMid,
        BatteryChargingHigh,
        BatteryChargingFull,
    }
}
