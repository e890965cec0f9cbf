/*
 * Checks a comma-separated list of email addresses. Null or empty text gives null or Required
 * depending on PermitNull, and text over MaxLength gives InvalidFormat.
 */
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Resources.Localization;
using System.Text.RegularExpressions;

namespace DYMO.LabelAPI
{
    internal class EmailValidator : BaseValidator, IValidator
    {
        public EmailValidator(int maxLength, bool permitNull) : base(maxLength)
        {
            PermitNull = permitNull;
        }

        public override string Validate(string textToValidate)
        {
            if (!string.IsNullOrEmpty(textToValidate))
            {
                if (textToValidate.Length <= MaxLength)
                {
                    string[] adresses = textToValidate.Split(',');
                    foreach (string adress in adresses)
                    {
                        if (!Regex.IsMatch(adress, @".*@.*[.].{2}"))
                        {
                            return LabelObjectRes.InvalidFormat;
                        }
                    }
                    return null;
                }
                else
                {
                    return LabelObjectRes.InvalidFormat;
                }
            }
            if (PermitNull)
            {
                return null;
            }
            else
            {
                return LabelObjectRes.Required;
            }
        }

    }
}
