namespace DYMO.LabelAPI
{
    /// <summary>
    /// Indicates change in barcode properties.
    /// </summary>
    public enum EBarcodeContentChange
    {
        /// <summary>Format change</summary>
        Format,

        /// <summary>Data change</summary>
        Data
    };
}
