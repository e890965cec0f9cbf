/*
 * Returns NumericOnly unless every character is a digit; char.IsDigit accepts any Unicode decimal
 * digit, and empty input passes.
 */
using System.Linq;

namespace DYMO.LabelAPI.Barcode
{
    internal class NumericOnlyValidationRule : BaseValidationRule
    {
        public override BarcodeError Validate(string data)
        {
            if (data.All(c => char.IsDigit(c)))
            {
                return BarcodeError.None;
            }

            return BarcodeError.NumericOnly;
        }
    }
}
