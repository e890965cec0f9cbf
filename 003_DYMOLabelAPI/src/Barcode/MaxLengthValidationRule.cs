/*
 * Returns TooLong only when the input is longer than the configured limit; a length equal to the
 * limit passes.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class MaxLengthValidationRule : BaseValidationRule
    {
        private int _maxLength;

        public MaxLengthValidationRule(int maxLength)
        {
            _maxLength = maxLength;
        }

        public override BarcodeError Validate(string data)
        {
            if (data.Length > _maxLength)
            {
                return BarcodeError.TooLong;
            }

            return BarcodeError.None;
        }
    }
}
