/*
 * Turns null into an empty string in both directions; other values reach the destination as their
 * ToString text.
 */
using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    public class NullToEmptyStringConverter : IValueConverter<string>
    {
        public Func<object, string> PropertyGetConverter => obj => obj == null ? String.Empty : obj.ToString();

        public Func<string, object> PropertySetConverter => s => { return s == null ? String.Empty : s; };
    }
}
