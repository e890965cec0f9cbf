/*
 * Base for the string validators: a subclass's Validate returns null for acceptable text or a
 * message otherwise, and IsValid turns that into a bool after checking length against MaxLength.
 */
namespace DYMO.LabelAPI
{
    internal abstract class BaseValidator
    {
        public abstract string Validate(string textToValidate);

        public BaseValidator(int maxLength)
        {
            MaxLength = maxLength;
        }

        /// <summary>
        /// Without a limit MaxLength is int.MaxValue, so the length check in IsValid can never
        /// fail.
        /// </summary>
        public BaseValidator()
        {
            MaxLength = int.MaxValue;
        }

        public bool IsValid(string textToValidate)
        {
            if (textToValidate != null && textToValidate.Length > MaxLength)
            {
                return false;
            }
            return Validate(textToValidate) == null ? true : false;
        }

        protected int MaxLength { get; set; }

        public bool PermitNull { get; set; }
    }
}
