/*
 * Returns OddCount when the input length is odd, for example 7 characters; empty input passes.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class EvenLengthValidationRule : BaseValidationRule
    {
        public override BarcodeError Validate(string data)
        {
            if (data.Length % 2 != 0)
            {
                return BarcodeError.OddCount;
            }

            return BarcodeError.None;
        }
    }
}
