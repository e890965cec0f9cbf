namespace DYMO.LabelAPI.Barcode
{
    internal class UPCEValidationRule : BaseValidationRule
    {
        public override BarcodeError Validate(string data)
        {
            // Applies to 7- and 8-character input. Shorter input is left-padded with '0' and always
            // starts with 0.
            if ((data.Length == 7 || data.Length == 8) && data[0] != '0' && data[0] != '1')
            {
                return BarcodeError.InvalidChar;
            }

            return BarcodeError.None;
        }
    }
}
