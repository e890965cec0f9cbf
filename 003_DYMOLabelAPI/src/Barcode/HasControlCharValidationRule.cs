/*
 * Returns HasControl at the first character below a space (code 32), such as tab or newline; DEL
 * (127) and higher codes pass.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal class HasControlCharValidationRule : BaseValidationRule
    {
        public override BarcodeError Validate(string data)
        {
            string uData = data;

            for (int i = 0; i < uData.Length; i++)
            {
                if (uData[i] < ' ')
                {
                    return BarcodeError.HasControl;
                }
            }

            return BarcodeError.None;
        }
    }
}
