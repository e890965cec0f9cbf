using System;
using System.Globalization;

namespace DYMO.Common
{
    public static class DoubleParser
    {
        /// <summary>
        /// Tries the current culture first; on failure, swaps ',' and '.' toward the culture's
        /// decimal separator and parses again, which may still throw.
        /// </summary>
        public static double DoubleParseLocale(this string value)
        {
            double result;
            try
            {
                result = double.Parse(value);
            }
            catch (FormatException)
            {
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
                {
                    value = value.Replace(',', '.');
                }
                else
                {
                    value = value.Replace('.', ',');
                }

                result = double.Parse(value);
            }

            return result;
        }
    }
}
