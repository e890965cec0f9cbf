/*
 * Returns PostnetLength unless the input length is exactly 5, 9 or 11; empty input fails.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class PostnetLengthValidationRule : BaseValidationRule
    {
        public override BarcodeError Validate(string data)
        {
            if (data.Length != 5 && data.Length != 9 && data.Length != 11)
            {
                return BarcodeError.PostnetLength;
            }

            return BarcodeError.None;
        }
    }
}
