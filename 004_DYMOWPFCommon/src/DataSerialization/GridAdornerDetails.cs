/*
 * Describes where a serialization run starts in a grid (direction, cell count, start row and start
 * column) and computes the last cell it fills. The four input properties notify on every set.
 * LastCell reads them, works out the last row and column, and caches these with the column count
 * in private-set properties. Those cached values start at -1, and their getters throw
 * ArgumentException until LastCell has stored something other than -1. They are not recomputed
 * when the inputs change afterwards.
 */
using System;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.DataSerialization
{
    /// <summary>
    /// Contains details about a running serialization for managing first cell selection in serialization code
    /// </summary>
    public class GridAdornerDetails : BasePropertyNotify
    {
        private ESerializationDirection _direction;
        private int _count;
        private int _rowStart;
        private int _columnStart;

        public ESerializationDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                _direction = value;
                OnPropertyChanged("Direction");
            }
        }

        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;
                OnPropertyChanged("Count");
            }
        }

        public int RowStart
        {
            get
            {
                return _rowStart;
            }
            set
            {
                _rowStart = value;
                OnPropertyChanged("RowStart");
            }
        }

        public int ColumnStart
        {
            get
            {
                return _columnStart;
            }
            set
            {
                _columnStart = value;
                OnPropertyChanged("ColumnStart");
            }
        }

        /// <summary>
        /// -1 is the not-yet-computed sentinel that the getters below check for.
        /// </summary>
        private int _colsPerRow = -1;
        private int _lastRow = -1;
        private int _lastCol = -1;

        /// <summary>
        /// Call this method before serializing data - otherwise, reading LastRow and LastColumn throws
        /// </summary>
        /// <param name="columnsPerRow">This should be the number of columns per original, non-rotated label</param>
        /// <param name="lastRow">Out: The zero based index of the last row containing serialized data</param>
        /// <param name="lastCol">Out: The zero based index of the last column containing serialized data</param>
        public void LastCell(int columnsPerRow, out int lastRow, out int lastCol)
        {
            lastRow = -1;
            lastCol = -1;
            // Stored first because the row branch reads it back through the getter; passing -1
            // would make that read throw.
            ColumnsPerRow = columnsPerRow;
            
            // Any direction other than Column falls through to the row-major branch.
            if (Direction == ESerializationDirection.Column)
            {
                lastCol = ColumnStart;
                // Column direction fills down one column: RowStart 2 with Count 3 covers rows 2, 3
                // and 4, so lastRow is 4. A Count of 0 would give RowStart - 1, which the check
                // below raises back to RowStart.
                lastRow = RowStart + Count - 1;
                if (lastRow < RowStart)
                {
                    lastRow = RowStart;
                }
            }
            else // Serialize Direction == Row
            {
                // Row direction numbers cells row-major: RowStart 1 and ColumnStart 2 with 4
                // columns give id 6, and Count 5 gives ld 10, so lastRow is 10/4 = 2 and lastCol
                // is 10%4 = 2. A columnsPerRow of 0 throws DivideByZeroException here.
                var id = RowStart * ColumnsPerRow + ColumnStart;
                var ld = id + Count - 1; // ld -> last added cell 
                lastRow = ld / ColumnsPerRow;
                lastCol = ld % ColumnsPerRow;
            }
            LastRow = lastRow;
            LastColumn = lastCol;
        }

        public int ColumnsPerRow
        {
            get
            {
                if (_colsPerRow == -1)
                {
                    throw new ArgumentException("The method LastCell must be called before calling this property!");
                }
                return _colsPerRow;
            }
            private set
            {
                _colsPerRow = value;
            }
        }

        public int LastRow
        {
            get
            {
                if (_lastRow == -1)
                {
                    throw new ArgumentException("The method LastCell must be called before calling this property!");
                }
                return _lastRow;
            }
            private set
            {
                _lastRow = value;
            }
        }

        public int LastColumn
        {
            get
            {
                if (_lastCol == -1)
                {
                    throw new ArgumentException("The method LastCell must be called before calling this property!");
                }
                return _lastCol;
            }
            private set
            {
                _lastCol = value;
            }
        }
    }
}
