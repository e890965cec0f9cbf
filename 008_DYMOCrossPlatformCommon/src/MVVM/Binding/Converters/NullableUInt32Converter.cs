/*
 * Shows an unsigned integer as text and parses text back, with empty text standing for a null
 * value.
 */
using System;
using System.Globalization;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    public class NullableUInt32Converter : IValueConverter<string>
    {
        public Func<object, string> PropertyGetConverter => obj =>
            {
                // Null and values of any other type, such as int, show as empty text.
                if (!(obj is uint value))
                {
                    return String.Empty;
                }
                return value.ToString(CultureInfo.CurrentCulture);
            };

        public Func<string, object> PropertySetConverter => source =>
            {
                // Empty, negative or non-numeric text, or a number above 4294967295, fails to
                // parse and yields null.
                if (UInt32.TryParse(source, out uint val))
                {
                    return val;
                }
                else
                {
                    return null;
                }
            };
    }
}
