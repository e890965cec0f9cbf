/*
 * Holds a get delegate and a set delegate; when either is left null, the binding property classes
 * read or write the raw value.
 */
using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
    public class ValueConverter<T> : IValueConverter<T>
    {

        public Func<object, T> PropertyGetConverter
        {
            get;
            set;
        }

        public Func<T, object> PropertySetConverter
        {
            get;
            set;
        }

    }
}
