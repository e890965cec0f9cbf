/*
 * Compares two DataTables cell by cell when their shapes match and reports the result in a
 * DataTableChanges.
 */
using System.Data;


namespace DYMO.Common
{
    public static class DataTableComparer
    {
        //By DataTable to DataTable Comparisons
        public static bool Compare(this DataTable table1, DataTable table2,
                                                            out DataTableChanges changes)
        {
            var allIsEqual = false;
            changes = new DataTableChanges();

            // A null second table only sets NewTable and returns false, leaving the counts and
            // tables unset.
            if (table2 == null)
            {
                changes.DataTableDifferences = EDataTableDifferences.NewTable;
                return allIsEqual;
            }
            
            changes.OldNumberOfColumns = table1.Columns.Count;
            changes.NewNumberOfColumns = table2.Columns.Count;
            changes.OldNumberOfRows = table1.Rows.Count;
            changes.NewNumberOfRows = table2.Rows.Count;
            changes.OldDataTable = table1;
            changes.NewDataTable = table2;
            changes.DetermineDifferences();

            // Cells are compared only when both the row and column counts match; otherwise the
            // result is false, with just the count flags set.
            if (table1.Rows.Count == table2.Rows.Count)
                if (table1.Columns.Count == table2.Columns.Count)
                {
                    allIsEqual = true;
                    for (var r = 0; r < table1.Rows.Count; r++)
                    {
                        for (var c = 0; c < table1.Columns.Count; c++)
                        {
                            // Cells are compared with object.Equals on their values. The break
                            // leaves only the current row, so scanning continues, and the stored
                            // old and new contents come from the last row with a mismatch, at its
                            // first differing column.
                            if (!table1.Rows[r][c].Equals(table2.Rows[r][c]))
                            {
                                changes.OldCellContent = table1.Rows[r][c];
                                changes.NewCellContent = table2.Rows[r][c];
                                changes.DataTableDifferences |= EDataTableDifferences.CellContentChanged;
                                allIsEqual = false;
                                break;
                            }
                        }
                    }
                }

            return allIsEqual;
        }

        //By DataTable to DataTable Comparisons
        public static bool Compare(this DataTable table1, DataTable table2)
        {
            var changes = new DataTableChanges();
            return Compare(table1, table2, out changes);
        }
    }
}
