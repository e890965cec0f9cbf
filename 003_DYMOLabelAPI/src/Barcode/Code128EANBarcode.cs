/*
 * A Code 128 auto encoding with value 102 inserted right after the start code. Its own width
 * coefficients are 0.6 for the two small sizes and 0.8 for Medium and Large.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class Code128EANBarcode : Code128AutoBarcode
    {
        protected override bool IsEAN128 => true;

        protected override float GetSizeAdjustingCoefficient(BarcodeDrawingParameters prms)
        {
            switch (prms.BarcodeSize)
            {
                case EBarcodeSize.Small:
                    return 0.6f;
                case EBarcodeSize.SmallMedium:
                    return 0.6f;
                case EBarcodeSize.Medium:
                    return 0.8f;
                case EBarcodeSize.Large:
                    return 0.8f;
                default:
                    return 1;
            }
        }
    }
}
