/*
 * Serves a list of strings through a read-only surface: enumeration, indexing and count all read
 * the list field. The field is internal, so code in this assembly fills it directly.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    internal class CoEnumStringImpl
    {
        internal List<String> _list = new List<string>();

        virtual public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        virtual public String this[int Index]
        {
            get
            {
                return _list[Index];
            }
        }

        virtual public int Count
        {
            get
            {
                return _list.Count;
            }
        }
    }
}
