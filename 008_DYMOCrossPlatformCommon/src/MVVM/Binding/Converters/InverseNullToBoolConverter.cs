using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    /// <summary>
    /// This converter returns true if the input is not null
    /// </summary>
    public class InverseNullToBoolConverter : IValueConverter<bool>
    {
        /// <summary>
        /// This converter returns true if the object is not null
        /// </summary>
        public Func<object, bool> PropertyGetConverter => obj => obj != null;

        /// <summary>
        /// Passes the bool back unchanged.
        /// </summary>
        public Func<bool, object> PropertySetConverter => s => s;
    }
}
