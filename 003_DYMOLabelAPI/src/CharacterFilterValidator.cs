/*
 * Rejects text that contains any of the given substrings or is longer than MaxLength, returning
 * the localized InvalidFormat message, or null when the text passes. For null or empty text
 * PermitNull decides between null and the Required message.
 */
namespace DYMO.LabelAPI
{
    using Resources.Localization;
    using Interfaces;

    internal class CharacterFilterValidator : BaseValidator, IValidator
    {
        public CharacterFilterValidator(string[] charactersToFilter, bool permitNull, int maxLength = int.MaxValue) : base(maxLength)
        {
            PermitNull = permitNull;
            CharactersToFilter = charactersToFilter;
        }

        public string[] CharactersToFilter { get; set; }

        public override string Validate(string textToValidate)
        {
            if (!string.IsNullOrEmpty(textToValidate))
            {
                bool permit = true;

                if (textToValidate.Length > MaxLength)
                {
                    permit = false;
                }
                else
                {
                    // Entries are matched as substrings, not single characters, so an entry "ab"
                    // rejects "xaby" but not "a b".
                    foreach (string c in CharactersToFilter)
                    {
                        if (textToValidate.Contains(c))
                        {
                            permit = false;
                        }
                    }
                }

                if (permit)
                {
                    return null;
                }
                else
                {
                    return LabelObjectRes.InvalidFormat;
                }
            }
            // Null and empty text both reach this point, because the branch above needs a
            // non-empty string.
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
