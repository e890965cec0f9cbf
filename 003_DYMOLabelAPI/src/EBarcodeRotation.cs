namespace DYMO.LabelAPI
{
    /// <summary>
    /// Enumerator holding information about Barcode rotation.
    /// </summary>
    public enum EBarcodeRotation
    {
        /// <summary>No rotation</summary>
        BarcodeRotation_0 = 0,

        /// <summary>Rotate 90 degrees</summary>
        BarcodeRotation_90 = 90,

        /// <summary>Rotate 180 degrees</summary>
        BarcodeRotation_180 = 180,

        /// <summary>Rotate 270 degrees</summary>
        BarcodeRotation_270 = 270
    };
}
