/*
 * Base for rules that check barcode data and return None when it passes.
 */
namespace DYMO.LabelAPI.Barcode
{
    internal abstract class BaseValidationRule
    {
        public abstract BarcodeError Validate(string data);
    }
}
