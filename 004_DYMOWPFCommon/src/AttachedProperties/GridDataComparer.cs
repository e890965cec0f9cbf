/*
 * Comparer whose Compare ranks every pair as equal; its SortDescription and ColumnIndex are unused
 * here, and Compare is virtual for overriding.
 */
using System.Collections;
using System.ComponentModel;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class GridDataComparer : IComparer
    {
        #region Implementation of IComparer

        public virtual int Compare(object x, object y)
        {
            return 0;
        }

        #endregion

        public SortDescription SortDescription { get; set; }
        public int ColumnIndex { get; set; }
    }
}
