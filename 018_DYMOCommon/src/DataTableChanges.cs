/*
 * Holds the outcome of comparing two DataTables: their row and column counts, the tables
 * themselves, one pair of differing cell values and a set of difference flags.
 */
using System.Data;

namespace DYMO.Common
{
    public class DataTableChanges
    {

        //Public Members
        public EDataTableDifferences DataTableDifferences { get; set; }
        public int OldNumberOfRows { get; set; }
        public int NewNumberOfRows { get; set; }
        public int OldNumberOfColumns { get; set; }
        public int NewNumberOfColumns { get; set; }
        public object OldCellContent { get; set; }
        public object NewCellContent { get; set; }
        public DataTable OldDataTable { get; set; }
        public DataTable NewDataTable { get; set; }


        /// <summary>
        /// Resets the flags to None, then adds the row and column count flags. DataTableComparer
        /// adds CellContentChanged afterwards, so calling this again would clear that flag.
        /// </summary>
        public void DetermineDifferences()
        {
            DataTableDifferences = EDataTableDifferences.None;

            if (this.OldNumberOfRows != this.NewNumberOfRows)
            {
                DataTableDifferences |= EDataTableDifferences.NumberOfRowsChanged;
            }

            if (this.OldNumberOfColumns != this.NewNumberOfColumns)
            {
                DataTableDifferences |= EDataTableDifferences.NumberOfColumnsChanged;
            }
        }

    }
}
