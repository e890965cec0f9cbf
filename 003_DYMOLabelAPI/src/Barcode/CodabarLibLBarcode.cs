/*
 * Doubles the digits at even indices, 0, 2 up to 12, for the check digit.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class CodabarLibLBarcode : BaseCodabarLibBarcode
    {
        public CodabarLibLBarcode()
        {
        }

        protected override bool UseIndexForCheckDigit(int index)
        {
            return (index & 1) == 0;
        }
    }
}
