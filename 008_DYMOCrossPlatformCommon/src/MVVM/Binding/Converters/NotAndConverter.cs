/*
 * Gives the negated AND of the boolean entries among several bound values.
 */
using System;
using System.Linq;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    public class NotAndConverter : IMultiValueConverter<bool>
    {
        /// <summary>
        /// Entries that are not bool are ignored, so an empty array yields false.
        /// </summary>
        public Func<object[], bool> PropertyGetConverter => sources => !sources.OfType<bool>().All(x=>x);

        public Func<bool, object[]> PropertySetConverter => b => throw new NotImplementedException();
    }
}
