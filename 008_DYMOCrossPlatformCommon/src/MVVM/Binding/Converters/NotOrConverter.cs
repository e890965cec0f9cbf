/*
 * Gives true only when no boolean entry among the bound values is true.
 */
using System;
using System.Linq;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
    public class NotOrConverter : IMultiValueConverter<bool>
    {
        /// <summary>
        /// For example, [false, null] yields true and [false, true] yields false.
        /// </summary>
        public Func<object[], bool> PropertyGetConverter => sources => !sources.OfType<bool>().Any(x=>x);

        public Func<bool, object[]> PropertySetConverter => b => throw new NotImplementedException();
    }
}
