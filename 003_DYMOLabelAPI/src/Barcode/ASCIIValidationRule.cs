/*
 * Rejects input as InvalidChar as soon as one character has a code above 255; empty input passes.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class ASCIIValidationRule : BaseValidationRule
    {
        public override BarcodeError Validate(string data)
        {
            string uData = data;

            for (int i = 0; i < uData.Length; i++)
            {
                // Codes 128 to 255 still pass this check.
                if (uData[i] > 255)
                {
                    return BarcodeError.InvalidChar;
                }
            }

            return BarcodeError.None;
        }
    }
}
