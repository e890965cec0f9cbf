/*
 * A serializable list of LabelObjectData. Its static Format property returns the list class's full
 * type name, which can serve as a format identifier.
 */
using System;
using System.Collections.Generic;

namespace DYMO.CALROREX
{
    [Serializable]
    public class LabelObjectDataList : List<LabelObjectData>
    {
        private static readonly string _format = typeof(LabelObjectDataList).FullName;

        public static string Format
        {
            get { return _format; }
        }
    }
}
