using DYMO.Common;
using System;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Helper class to record the row and column in which a left button
    /// is pressed.
    /// </summary>
    public class DataGridCellDetails : ICloneableT<DataGridCellDetails>
    {
        /// <summary>
        /// The row index where left button is pressed
        /// </summary>
        public int RowIndex
        {
            get;
            set;
        }

        /// <summary>
        /// The column index where left button is pressed
        /// </summary>
        public int ColumnIndex
        {
            get;
            set;
        }

        /// <summary>
        /// The cell value
        /// </summary>
        public Object CellValue
        {
            get;
            set;
        }

        /// <summary>
        /// Copies both indexes; CellValue is copied by reference, so the clone and the original
        /// share one value object.
        /// </summary>
        public DataGridCellDetails Clone()
        {
            return new DataGridCellDetails()
            {
                RowIndex = this.RowIndex,
                ColumnIndex = this.ColumnIndex,
                CellValue = this.CellValue
            };
        }
    }
}
