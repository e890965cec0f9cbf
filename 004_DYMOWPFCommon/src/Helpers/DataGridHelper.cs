/*
 * Finds DataGrid rows, cells and column headers through the item container generators, with tree
 * searches handed to VisualTreeHelpers. A row that virtualization has not generated is scrolled
 * into view to create its container. A cell is then found through that row's cells presenter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Helpers
{
    /// <summary>
    /// Finds rows, cells and column headers of a DataGrid in its visual tree.
    /// </summary>
    public static class DataGridHelper
    {
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return VisualTreeHelpers.FindVisualChild<T>(parent);
        }

        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            return VisualTreeHelpers.FindVisualParent<T>(child);
        }

        public static DataGrid GetDataGridFromChild(DependencyObject child)
        {
            return FindVisualParent<DataGrid>(child);
        }

        public static DataGridRow GetRow(DataGridCell cell)
        {
            return FindVisualParent<DataGridRow>(cell);
        }

        public static DataGridRow GetRow(DataGrid grid, int index)
        {
            // An index outside the items, including a SelectedIndex of -1 when nothing is
            // selected, gives null.
            if (grid == null || index < 0 || index >= grid.Items.Count)
                return null;
            // ContainerFromIndex gives null when no container has been generated for the item.
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // The row is virtualized away: bring it into view so its container is generated.
                grid.UpdateLayout();
                // Scrolling changes what the user sees, and the second lookup can still give null.
                grid.ScrollIntoView(grid.Items[index]);
                row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        public static DataGridRow GetSelectedRow(DataGrid grid)
        {
            // The grid is read here before GetRow's null check, so it must not be null.
            return GetRow(grid, grid.SelectedIndex);
        }

        public static DataGridCell GetCell(DataGridRow row, int column)
        {
            if (row == null)
                return null;
            DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(row);
            if (presenter == null)
            {
                // A row whose template has not been applied yet has no cells presenter. Applying
                // the template and searching again finds it.
                row.ApplyTemplate();
                presenter = FindVisualChild<DataGridCellsPresenter>(row);
            }
            // The column indexes the presenter's cell containers. An index out of range, or a cell
            // with no container, gives null.
            return presenter == null ? null : (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
        }

        public static DataGridCell GetCell(DataGrid grid, int row, int column)
        {
            return GetCell(GetRow(grid, row), column);
        }

        public static DataGridColumnHeader GetColumnHeader(DataGrid grid, int index)
        {
            // The first header presenter found depth-first in the grid is used; with no presenter
            // the result is null.
            DataGridColumnHeadersPresenter presenter = FindVisualChild<DataGridColumnHeadersPresenter>(grid);
            return presenter == null ? null : (DataGridColumnHeader)presenter.ItemContainerGenerator.ContainerFromIndex(index);
        }
    }
}
