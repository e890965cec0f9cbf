/*
 * Serves a list of 32-bit integers through a read-only surface: enumeration, indexing and count
 * all read the list field. The field is internal, so code in this assembly fills it directly.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    internal class CoEnumInt32Impl
    {
        internal List<Int32> _list = new List<Int32>();

        virtual public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        virtual public Int32 this[Int32 Index]
        {
            get
            {
                return _list[Index];
            }
        }

        virtual public Int32 Count
        {
            get
            {
                return _list.Count;
            }
        }
    }
}
