/*
 * Builds a list holding one wrapper per cable size enumeration value, and each wrapper shows its
 * value's localized description through both a property and ToString.
 */
using DYMO.Common;
using System;
using System.Collections.Generic;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class CableTypeHelper
    {
        public static List<CableTypeWrapper> CreateCableTypeList()
        {
            List<CableTypeWrapper> list = new List<CableTypeWrapper>();
            // Enum.GetValues returns values sorted by their underlying numeric value, so the list
            // follows that order and not the declaration order.
            foreach (ECableSize cType in Enum.GetValues(typeof(ECableSize)))
            {
                list.Add(new CableTypeWrapper(cType));
            }
            return list;
        }
    }

    public class CableTypeWrapper
    {
        public ECableSize Cable_Type { get; private set; }
        public CableTypeWrapper(ECableSize type)
        {
            Cable_Type = type;
        }
        public string Localized_Cable_Type
        {
            get
            {
                return Tools.GetLocalizedDescription(Cable_Type);
            }
        }

        public override string ToString()
        {
            return Tools.GetLocalizedDescription(Cable_Type);
        }
    }
}
