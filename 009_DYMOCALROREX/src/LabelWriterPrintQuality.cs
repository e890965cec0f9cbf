namespace DYMO.CALROREX
{
    /// <summary>
    /// LabelWriter print quality preference (Settings.LabelWriterPrintQuality, default Auto).
    /// </summary>
    public enum LabelWriterPrintQuality
    {
        Auto,
        Text,
        BarcodeAndGraphics,
    }
}
