/*
 * Supplies the fixed stroke widths offered as default choices.
 */
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.Interfaces;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    /// <summary>
    /// helper to retrieve stroke widths
    /// </summary>
    public class DefaultStrokeWidths: IDefaultItems
    {
        public IEnumerable<object> GetDefaultItems()
        {
            // Floats are boxed because IDefaultItems returns a sequence of objects.
            return new object[] { 1f, 3f, 5f, 7f};
        }
    }
}
