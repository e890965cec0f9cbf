using DYMO.CALROREX.Runtime.TS;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
    /// <summary>
    /// Tells the modify-label page the barcode size its view model chose.
    /// </summary>
    public delegate void BarcodeSizeChangedHandler(TsBarcodeSize size);
}
