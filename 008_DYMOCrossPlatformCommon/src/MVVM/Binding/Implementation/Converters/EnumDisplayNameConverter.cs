/*
 * Maps an enum value to its display name and a display name back to the enum value, using
 * DisplayAttributeHelper in both directions.
 */
using System;
using DYMO.CrossPlatform.Common.Attributes;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Converters
{
    public class EnumDisplayNameConverter<T> : IValueConverter<string>
    {
        public EnumDisplayNameConverter()
        {
            // Checked at run time because the generic parameter carries no enum constraint.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("Type T must be an enum");
            }
        }

        public Func<object, string> PropertyGetConverter
        {
            get
            {
                return value =>
                {
                    return DisplayAttributeHelper.GetDisplayName(value);
                };
            }
        }

        public Func<string, object> PropertySetConverter
        {
            get 
            {
                return value =>
                {
                    // Linear scan with ordinal string equality; when names repeat, the first value
                    // in Enum.GetValues order wins, and an unmatched name throws below.
                    foreach(var enumValue in Enum.GetValues(typeof(T)))
                    {

                        var displayName = DisplayAttributeHelper.GetDisplayName(enumValue);
                        if(value == displayName)
                        {
                            return enumValue;
                        }
                    }

                    throw new InvalidOperationException("No matching value found");
                };
            }
        }
    }
}
