namespace DYMO.CALROREX
{
    /// <summary>
    /// Units the designer shows label sizes in.
    /// </summary>
    public enum UIMeasurementUnits
    {
        Inch,
        Mm,
    }
}
