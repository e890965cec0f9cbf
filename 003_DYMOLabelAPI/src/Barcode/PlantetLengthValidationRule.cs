/*
 * Returns PlanetLength unless the input is exactly 11 or 13 characters; 12 characters fails.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class PlantetLengthValidationRule : BaseValidationRule
    {
        public override BarcodeError Validate(string data)
        {
            if (data.Length != 11 && data.Length != 13)
            {
                return BarcodeError.PlanetLength;
            }

            return BarcodeError.None;
        }
    }
}
