/*
 * Postnet barcode that only adds a 5, 9 or 11 character length rule.
 */
namespace DYMO.LabelAPI.Barcode
{    
    internal class PostnetBarcode : BasePostnetBarcode
    { 
        public PostnetBarcode()
        {
            AddValidationRule(new PostnetLengthValidationRule());
        }
    }
}
