/*
 * Pairs an identifier string with a sequence of items and enumerates those items directly, so a
 * group of items can be matched by its id.
 */
using System.Collections.Generic;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    [NoCoverage]
    public class IdList<T> : IEnumerable<T>
    {
        private readonly string _id;
        private readonly IEnumerable<T> _items;

        public IdList(string id, IEnumerable<T> items)
        {
            _id = id;
            // Keeps the given sequence reference, so each enumeration walks that sequence again.
            _items = items;
        }

        public string Id
        {
            get { return _id; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
