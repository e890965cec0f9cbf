/*
 * Doubles the digits at odd indices, 1, 3 up to 11, for the check digit.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class CodabarLibRBarcode : BaseCodabarLibBarcode
    {
        public CodabarLibRBarcode()
        {
        }

        protected override bool UseIndexForCheckDigit(int index)
        {
            return (index & 1) > 0;
        }
    }
}
