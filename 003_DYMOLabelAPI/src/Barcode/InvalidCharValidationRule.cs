/*
 * Rejects input that contains any character missing from a supplied allowed set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI.Barcode
{
    internal class InvalidCharValidationRule : BaseValidationRule
    {
        private IEnumerable<char> _validChars;
        
        public InvalidCharValidationRule(IEnumerable<char> validChars)
        {
            // A null set is refused here, so Validate never enumerates null.
            if (validChars == null)
            {
                throw new ArgumentException("Valid chars cannot be null");
            }

            _validChars = validChars;
        }

        public override BarcodeError Validate(string data)
        {
            foreach (char c in data)
            {
                // Contains runs once per character, so a lazy query passed in is re-enumerated
                // each time; empty input returns None.
                if (!_validChars.Contains(c))
                {
                    return BarcodeError.InvalidChar;
                }
            }

            return BarcodeError.None;
        }
    }
}
