using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    /// <summary>
    /// This converter is used to set the hidden status of a row or a button based on if a value is either
    /// null, or an empty array.
    /// </summary>
    public class NullOrEmptyToBoolConverter : IValueConverter<bool>
    {
        /// <summary>
        /// This converter returns true if the value is null or an empty array
        /// </summary>
        public Func<object, bool> PropertyGetConverter => obj =>
            {
                // An empty array gives true, and a non-empty array gives false. Any other non-null
                // value gives false.
                if (obj is Array arr) return arr.Length == 0;
                return obj == null;
            };

        /// <summary>
        /// Passes the bool back unchanged.
        /// </summary>
        public Func<bool, object> PropertySetConverter => s => s;
    }
}
