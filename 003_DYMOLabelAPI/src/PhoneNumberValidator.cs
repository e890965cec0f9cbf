/*
 * Checks a phone-number field. Null or empty text is accepted or reported as required, depending
 * on PermitNull. Text longer than MaxLength, or text with any other character, yields the
 * localized invalid-format message, and a null return means the text is valid.
 */
namespace DYMO.LabelAPI
{
    using Resources.Localization;
    using Interfaces;

    /// <summary>
    /// A phone number: digits with an optional leading '+' and the separators space, '-', '.', '(' and ')'.
    /// </summary>
    internal class PhoneNumberValidator : BaseValidator, IValidator
    {
        public PhoneNumberValidator(int maxLength, bool permitNull) : base(maxLength)
        {
            PermitNull = permitNull;
        }

        public override string Validate(string textToValidate)
        {
            if (!string.IsNullOrEmpty(textToValidate))
            {
                if (textToValidate.Length > MaxLength)
                {
                    return LabelObjectRes.InvalidFormat;
                }
                for (int i = 0; i < textToValidate.Length; i++)
                {
                    char c = textToValidate[i];
                    // '+' is allowed only at index 0, so "+1 (555) 010" passes while "1+5" fails;
                    // letters and other symbols fail anywhere.
                    if (!char.IsDigit(c) && " -.()".IndexOf(c) < 0 && !(c == '+' && i == 0))
                    {
                        return LabelObjectRes.InvalidFormat;
                    }
                }
                return null;
            }
            return PermitNull ? null : LabelObjectRes.Required;
        }
    }
}
