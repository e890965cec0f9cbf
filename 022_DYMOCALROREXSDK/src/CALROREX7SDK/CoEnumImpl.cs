/*
 * Exposes a generic list as a non-generic enumerable with an indexer and a count; other code in
 * the assembly fills it through the internal list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    class CoEnumImpl<T> : IEnumerable
    {
        public virtual IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Negative or too-large indexes throw ArgumentOutOfRangeException from List&lt;T&gt;.
        /// </summary>
        public virtual T this[int Index]
        {
            get
            {
                return _list[Index];
            }
        }

        public virtual int Count
        {
            get
            {
                return _list.Count;
            }
        }

        internal List<T> _list = new List<T>();
    }
}
