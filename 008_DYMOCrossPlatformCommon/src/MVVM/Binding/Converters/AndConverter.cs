/*
 * Reduces several bound values to one boolean by logical AND.
 */
using System;
using System.Linq;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    public class AndConverter : IMultiValueConverter<bool>
    {
        /// <summary>
        /// Entries that are not bool are skipped, so an empty or bool-free array gives true.
        /// </summary>
        public Func<object[], bool> PropertyGetConverter => sources => sources.OfType<bool>().All(x=>x);

        public Func<bool, object[]> PropertySetConverter => b => throw new NotImplementedException();
    }
}
