/*
 * Supplies the data for a drag that starts on a DataGrid: the header text of the grid's current
 * column, wrapped in a StringDragDropData. Only a RhinoDataGrid provides a column index, so any
 * other DataGrid keeps it at -1 and yields null, which means no drag data.
 * DataGridDragDropProperties specialises the drag-drop property helpers for string data.
 */
using DYMO.WPFCommon.AttachedProperties;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DYMO.WPFCommon.Controls
{
    public class DataGridDragHandler : ISetDragData<string>
    {
        public IDragDropData<string> SetDragData(UIElement source)
        {
            StringDragDropData _dragDropData = new StringDragDropData();
            DataGrid _dataGrid = source as DataGrid;

            int _currentColumnIndex = -1;
            if (_dataGrid is RhinoDataGrid)
            {
                RhinoDataGrid _srcDataGridElement = _dataGrid as RhinoDataGrid;
                _currentColumnIndex = _srcDataGridElement.CurrentColumnIndex;

                // When the pointer is over no row, the pending row edit is committed before the
                // drag begins.
                if (_srcDataGridElement.CurrentMouseOverRowIndex == -1)
                {
                    _srcDataGridElement.CommitEdit(DataGridEditingUnit.Row, true);
                }
            }

            Point _position = Mouse.GetPosition(_dataGrid);
            // Rejects both the -1 default and an index past the end of the column list, which
            // would otherwise throw when indexing Columns.
            if (_currentColumnIndex != -1
                && _currentColumnIndex < _dataGrid.Columns.Count)
            {
                DataGridColumn _currentColumn = _dataGrid.Columns[_currentColumnIndex];
                _dragDropData.Data = _currentColumn.Header.ToString();
               
            }
            else
            {
                // A null result tells the caller there is nothing to drag.
                _dragDropData = null;
            }

            return _dragDropData;
        }
    }

    public class DataGridDragDropProperties : DragDropDataProperties<string>
    {
    }
}
