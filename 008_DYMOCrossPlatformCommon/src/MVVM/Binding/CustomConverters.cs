/*
 * Converts strings to ints and back for bindings, stripping commas from formatted numbers and
 * returning int.MaxValue when parsing fails. Each conversion has a private worker and two public
 * overloads, one taking object and returning the typed value, the other taking the typed value and
 * returning object. These match the Func<object, T> and Func<T, object> shapes of ValueConverter's
 * get and set converters.
 */
using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
    public static class CustomConverters
    {
        /// <summary>
        /// Deletes every comma one at a time, so "1,234,567" becomes "1234567"; a null input throws
        /// on Contains.
        /// </summary>
        private static string RemoveThousandsSeparatorInternal(string input)
        {
            string retVal = input;
            while (retVal.Contains(","))
            {
                int index = retVal.IndexOf(',');
                retVal = retVal.Substring(0, index) + retVal.Substring(index + 1, retVal.Length - index - 1);
            }
            return retVal;
        }

        #region Converter To Strings
        public static object RemoveThousandsSeparator(string input)
        {
            return RemoveThousandsSeparatorInternal(input);
        }

        public static string RemoveThousandsSeparator(object input)
        {
            return RemoveThousandsSeparatorInternal((string)input);
        }
        #endregion

        #region Converter From String
        public static string ConvertObjectToString(object input)
        {
            return input.ToString();
        }
        #endregion

        #region Converter Int To String
        private static string ConvertIntToStringInternal(int input)
        {
            return input.ToString();
        }

        public static object ConvertIntToString(int input)
        {
            return ConvertIntToStringInternal(input);
        }

        public static string ConvertIntToString(object input)
        {
            // The unbox needs a boxed int; any other boxed type, including long, throws
            // InvalidCastException.
            return ConvertIntToStringInternal((int)input);
        }
        #endregion

        #region Converter String To Int
        private static int ConvertStringToIntInternal(string input)
        {
            string val = input;
            // Stays int.MaxValue when parsing fails, so "abc", null and "99999999999" all come
            // back as 2147483647.
            int number = int.MaxValue;
            try
            {
                number = int.Parse(val);
            }
            catch (ArgumentNullException) { }
            catch (ArgumentException) { }
            catch (FormatException) { }
            catch (OverflowException) { }

            return number;
        }

        public static int ConvertStringToInt(object input)
        {
            return ConvertStringToIntInternal((string)input);
        }

        public static object ConvertStringToInt(string input)
        {
            return ConvertStringToIntInternal(input);
        }
        #endregion

        #region Converter Formatted String To Int
        private static int ConvertFormattedStringToIntInternal(string input)
        {
            // Commas are removed before parsing, so "12,345" yields 12345; a null input throws in
            // the comma pass instead of reaching the parse catch.
            return ConvertStringToIntInternal(RemoveThousandsSeparatorInternal(input));
        }

        public static int ConvertFormattedStringToInt(object input)
        {
            return ConvertFormattedStringToIntInternal((string)input);
        }

        public static object ConvertFormattedStringToInt(string input)
        {
            return ConvertFormattedStringToIntInternal(input);
        }
        #endregion

    }
}
