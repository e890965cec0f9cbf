/*
 * Maps a bound value to true exactly when it is null; any other value, including false, gives
 * false.
 */
using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    public class NullHiddenConverter : IValueConverter<bool>
    {
        public Func<object, bool> PropertyGetConverter => obj => obj == null;

        public Func<bool, object> PropertySetConverter => b => throw new NotImplementedException();
    }
}
