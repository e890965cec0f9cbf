/*
 * Reports true when a bound value is null or its text form is empty.
 */
using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    public class IsEmptyStringConverter : IValueConverter<bool>
    {
        /// <summary>
        /// Objects that are not strings are judged by their ToString text.
        /// </summary>
        public Func<object, bool> PropertyGetConverter => obj => obj == null || String.IsNullOrEmpty(obj.ToString());

        public Func<bool, object> PropertySetConverter => b => throw new NotImplementedException();
    }
}
