using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    /// <summary>
    /// This converter returns true if the input is not null
    /// </summary>
    public class InverseNullToBoolBoxedConverter : IValueConverter<object>
    {
        /// <summary>
        /// This converter returns true if the object is not null
        /// </summary>
        public Func<object, object> PropertyGetConverter => obj => obj != null;

        /// <summary>
        /// One-way only. The result is a boxed bool typed as object.
        /// </summary>
        public Func<object, object> PropertySetConverter  => s => throw new NotSupportedException();
    }
}
