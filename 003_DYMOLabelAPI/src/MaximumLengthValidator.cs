/*
 * Accepts null, empty and any text up to MaxLength characters and returns InvalidFormat only for
 * longer text; PermitNull plays no part here.
 */
namespace DYMO.LabelAPI
{
    using Resources.Localization;
    using Interfaces;

    internal class MaximumLengthValidator : BaseValidator, IValidator
    {
        public MaximumLengthValidator(int maxLength) : base(maxLength)
        {
        }

        public override string Validate(string textToValidate)
        {
            if (!string.IsNullOrEmpty(textToValidate))
            {
                if (textToValidate.Length <= MaxLength)
                {
                    return null;
                }
                else
                {
                    return LabelObjectRes.InvalidFormat;
                }
            }
            return null;
        }
    }
}
