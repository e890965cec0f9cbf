/*
 * Parses a number in the current culture, then retries with the other decimal mark.
 */
using System;
using System.Globalization;

namespace DYMO.Common
{
    public static class DoubleParser
    {
        public static double DoubleParseLocale(this string value)
        {
            double result;
            try
            {
                // Float style allows no group separators, so in a culture that uses '.', the text
                // "3,5" fails here and is retried as "3.5", giving 3.5. If that retry also fails,
                // the original text goes to double.Parse with its default styles.
                result = double.Parse(value, NumberStyles.Float, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                string swapped;
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
                {
                    swapped = value.Replace(',', '.');
                }
                else
                {
                    swapped = value.Replace('.', ',');
                }

                // Where the swapped marks make no number, the other mark groups thousands.
                if (!double.TryParse(swapped, out result))
                    result = double.Parse(value);
            }

            return result;
        }
    }
}
