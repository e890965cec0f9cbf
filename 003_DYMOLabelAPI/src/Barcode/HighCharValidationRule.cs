/*
 * Returns HasHighChars at the first character above code 127, so only 7-bit characters pass; empty
 * input passes.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class HighCharValidationRule : BaseValidationRule
    {
        public override BarcodeError Validate(string data)
        {
            string uData = data;

            for (int i = 0; i < uData.Length; i++)
            {
                if (uData[i] > 127)
                {
                    return BarcodeError.HasHighChars;
                }
            }

            return BarcodeError.None;
        }
    }
}
