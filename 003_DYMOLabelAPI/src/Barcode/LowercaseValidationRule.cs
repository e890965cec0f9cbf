/*
 * Returns HasLowerCase at the first ASCII letter a through z; accented and other non-ASCII
 * lowercase letters pass.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class LowercaseValidationRule : BaseValidationRule
    {
        public override BarcodeError Validate(string data)
        {
            string uData = data;

            for (int i = 0; i < uData.Length; i++)
            {
                if (uData[i] >= 'a' && uData[i] <= 'z')
                {
                    return BarcodeError.HasLowerCase;
                }
            }

            return BarcodeError.None;
        }
    }
}
