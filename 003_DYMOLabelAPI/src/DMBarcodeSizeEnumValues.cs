/*
 * Lists enum T's values as default items, leaving out AutoFit. Each value is unboxed as
 * EBarcodeSize, so T must unbox to that enum.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI
{
    public class DMBarcodeSizeEnumValues<T> : IDefaultItems
        where T : struct
    {
        public IEnumerable<object> GetDefaultItems()
        {
            return System.Enum.GetValues(typeof(T))
                .OfType<object>()
                .Where(u => (EBarcodeSize)u != EBarcodeSize.AutoFit);
        }
    }
}
