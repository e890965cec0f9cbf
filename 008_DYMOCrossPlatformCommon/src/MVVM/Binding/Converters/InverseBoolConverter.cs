/*
 * Negates a boolean in both directions of a binding.
 */
using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    public class InverseBoolConverter : IValueConverter<bool>
    {
        /// <summary>
        /// A null or non-bool value makes the cast throw.
        /// </summary>
        public Func<object, bool> PropertyGetConverter => obj => !(bool)obj;

        public Func<bool, object> PropertySetConverter => b => !b;
    }
}
