/*
 * Returns NoText only for a zero-length string; whitespace passes, and null passes because it does
 * not equal string.Empty.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class EmptyValidationRule : BaseValidationRule
    {
        public override BarcodeError Validate(string data)
        {
            if (data == string.Empty)
            {
                return BarcodeError.NoText;
            }

            return BarcodeError.None;
        }
    }
}
