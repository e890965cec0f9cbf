/*
 * Rejects null or empty text with the Required message; the parameterless base constructor leaves
 * MaxLength at int.MaxValue.
 */
namespace DYMO.LabelAPI
{
    using Resources.Localization;
    using Interfaces;

    internal class NotNullValidator : BaseValidator, IValidator
    {
        public override string Validate(string textToValidate)
        {
            if (!string.IsNullOrEmpty(textToValidate))
            {
                return null;
            }
            return LabelObjectRes.Required;
        }
    }
}
