/*
 * Reads and writes a named property on a host object through reflection, passing values through
 * the converter's get and set delegates when they are set and casting directly otherwise.
 */
using System;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
    public class ReflectionProperty<T> : IPropertyGetterSetter<T>
    {
        protected object Host
        {
            get;
            set;
        }

        protected PropertyInfo PropertyInfo
        {
            get;
            set;
        }

        public IValueConverter<T> Converter
        {
            get;
            protected set;
        }

        public ReflectionProperty(object host, string propName, IValueConverter<T> conv = null)
        {
            if (conv == null)
                Converter = new ValueConverter<T>();
            else
                Converter = conv;

            Host = host;
            // GetProperty returns null when the host type has no public property of that name, and
            // that shows up as an exception on the first Value access.
            PropertyInfo = Host.GetType().GetProperty(propName);
        }

        public T Value
        {
            get
            {
                if (Converter.PropertyGetConverter != null)
                    return Converter.PropertyGetConverter(PropertyInfo.GetValue(Host));
                // The cast only unboxes or converts references, so an int property read as long
                // throws InvalidCastException.
                return (T)PropertyInfo.GetValue(Host);
            }
            set
            {
                if (Converter.PropertySetConverter != null)
                {
                    object val = Converter.PropertySetConverter(value);
                    PropertyInfo.SetValue(Host, val);
                }
                else
                {
                    PropertyInfo.SetValue(Host, value);
                }
            }
        }
    }
}
