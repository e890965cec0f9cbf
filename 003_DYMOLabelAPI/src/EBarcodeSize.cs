namespace DYMO.LabelAPI
{
    using DYMO.CrossPlatform.Common.Attributes;
    using DYMO.LabelAPI.Resources.Localization;

    /// <summary>
    /// Barcode size enumerator.
    /// </summary>
    public enum EBarcodeSize
    {
        /// <summary>Small Barcode size</summary>
        [Display(typeof(BarcodeSizesLoc), Name = "Small", Order = 2)]
        Small,

        /// <summary>Medium barcode size</summary>
        [Display(typeof(BarcodeSizesLoc), Name = "Medium", Order = 5)]
        Medium,

        /// <summary>Large Barcode size</summary>
        [Display(typeof(BarcodeSizesLoc), Name = "Large", Order = 4)]
        Large,

        /// <summary>Barcode size that is restricted to medium on 450s and large on no barcode printers</summary>
        [Display(typeof(BarcodeSizesLoc), Name = "SmallMedium", Order = 3)]
        SmallMedium,

        /// <summary>Barcode size that automatically scales based on the size of the label.</summary>
        [Display(typeof(BarcodeSizesLoc), Name = "Auto", Order = 1)]
        AutoFit,
    }
}
