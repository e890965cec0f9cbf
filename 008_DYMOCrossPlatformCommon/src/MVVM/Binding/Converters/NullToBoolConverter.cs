/*
 * Maps null to true and any value that is not null to false.
 */
using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    public class NullToBoolConverter : IValueConverter<bool>
    {
        public Func<object, bool> PropertyGetConverter => obj => {
            if (obj == null)
                return true;
            return false;
        };

        /// <summary>
        /// The reverse passes the bool through boxed, so the original object is not restored.
        /// </summary>
        public Func<bool, object> PropertySetConverter => s => {
            return s;
        };
    }
}
