/*
 * Attached properties for WPF data grids that turn grid events into commands and paint a highlight
 * template on a block of cells. One lazily created DataGridProperties object listens to every weak
 * event manager, and ReceiveWeakEvent routes each event by manager type to a static handler.
 * Setting a command or details property subscribes that listener, and clearing it unsubscribes,
 * except for GridAdornerDetails. GridAdornerDetails subscribes to Loaded, which then subscribes to
 * row loading and unloading so that realized rows are collected in Rows. When the details change,
 * or a row loads or unloads, the rows whose index falls in the range get the highlight template or
 * the plain cell template. _oldDetails and Rows are static state shared by every grid that uses
 * these properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Documents;
using DYMO.WPFCommon.Helpers;
using System.Windows.Input;
using DYMO.Common;
using System.Windows.Threading;
using DYMO.WPFCommon.WeakEventManagers;
using DYMO.WPFCommon.DataSerialization;
using DYMO.WPFCommon.Controls.DataSerializationControls;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.WeakEvent.Managers;


namespace DYMO.WPFCommon.AttachedProperties
{
    /// <summary>
    /// Holds no per-grid state. Its only instance exists so that the weak event managers have an
    /// IWeakEventListener to call back, and its Rows list tracks grid rows.
    /// </summary>
    public class DataGridProperties : IWeakEventListener
    {
        private static DataGridProperties _instance;
        /// <summary>
        /// Created on first access. Each AddListener and RemoveListener call in this class passes
        /// this same object, so every grid reports to one listener.
        /// </summary>
        private static DataGridProperties Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataGridProperties();
                    // Rows is shared by all grids; see MarchThruRows. It holds the rows weakly, so a
                    // grid closed without unloading its rows is not kept alive by it.
                    _instance.Rows = new List<WeakReference<DataGridRow>>();
                }
                return _instance;
            }
        }
        private DataGridProperties()
        {

        }

        /// <summary>
        /// Filled by dg_LoadingRow and pruned by dg_UnloadingRow. Dead references are skipped by
        /// MarchThruRows but removed only when some row unloads.
        /// </summary>
        private List<WeakReference<DataGridRow>> Rows { get; set; }

        #region Object Properties

        #region ColumnsCollectionChanging

        /// <summary>
        /// Command property to get the DependencyPropertyChanged event
        /// </summary>
        public static readonly DependencyProperty ColumnsCollectionChangingProperty =
            DependencyProperty.RegisterAttached("ColumnsCollectionChanging", typeof(ICommand), typeof(DataGridProperties),
            new FrameworkPropertyMetadata(null, OnColumnsCollectionChangingChanged));

        /// <summary>
        /// Static method to handle the ColumnsCollectionChanging DependencyProperty changing
        /// </summary>
        public static void OnColumnsCollectionChangingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The check runs on every change of the property, including clearing it, so any
            // non-RhinoDataGrid target throws whatever value is set.
            RhinoDataGrid rdg = obj as RhinoDataGrid;
            if (rdg == null)
            {
                throw new ArgumentException("OnColumnsCollectionChangingChanged property can only be attached to a rhino data grid");
            }

            // A non-null command subscribes the grid and null unsubscribes it. The command itself
            // is not stored here; it is read from the grid each time the event fires.
            if (args.NewValue != null)
            {
                DataGridColumnCollectionChangingManager.AddListener(rdg, Instance);
            }
            else
            {
                DataGridColumnCollectionChangingManager.RemoveListener(rdg, Instance);
            }
        }

        public static ICommand GetColumnsCollectionChanging(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ColumnsCollectionChangingProperty);
        }

        public static void SetColumnsCollectionChanging(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ColumnsCollectionChangingProperty, value);
        }

        /// <summary>
        /// Reads the command at event time, so a command swapped for another non-null one takes
        /// effect at once. It is passed the raw CollectionChangeEventArgs, and CanExecute is never
        /// consulted.
        /// </summary>
        private static void dg_ColumnCollectionChanging(object sender, CollectionChangeEventArgs e)
        {
            ICommand cmd = GetColumnsCollectionChanging((DependencyObject)sender);
            if (cmd != null)
            {
                cmd.Execute(e);
            }
        }

        #endregion

        #region SelectedCell
        /// <summary>
        /// Command property to get the current cell changed
        /// </summary>
        public static readonly DependencyProperty SelectedCellChangedProperty =
            DependencyProperty.RegisterAttached("SelectedCellChanged", typeof(ICommand), typeof(DataGridProperties),
            new FrameworkPropertyMetadata(null, OnSelectedCellChanged));

        /// <summary>
        /// details of the current cell that has changed
        /// </summary>
        private static DataGridCellDetails _oldDetails = null;


        /// <summary>
        /// Static method to handle the SelectedCellChanged DependencyProperty changing
        /// </summary>
        public static void OnSelectedCellChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Same RhinoDataGrid rule as ColumnsCollectionChanging. Here one command is fed by two
            // events, current cell changes and cell edit endings.
            RhinoDataGrid rdg = obj as RhinoDataGrid;
            if (rdg == null)
            {
                throw new ArgumentException("OnSelectedCellChanged property can only be attached to a rhino data grid");
            }

            if (args.NewValue != null)
            {
                DataGridCurrentCellChangedManager.AddListener(rdg, Instance);
                DataGridCellEditEndingManager.AddListener(rdg, Instance);
            }
            else
            {
                DataGridCurrentCellChangedManager.RemoveListener(rdg, Instance);
                DataGridCellEditEndingManager.RemoveListener(rdg, Instance);
            }
        }

        private static void dg_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only text box editors produce a notification. Edits made with any other editing
            // element pass through without reaching the command.
            TextBox text = e.EditingElement as TextBox;
            if (text != null)
            {
                //call the selected cell changed handler
                ICommand cmd = GetSelectedCellChanged((DependencyObject)sender);
                if (cmd != null)
                {
                    string cellVal = text.Text;
                    // The row index is the row container's position in the grid, whereas
                    // dg_CurrentCellChanged reports the row's position in its DataTable. The two
                    // agree only while the view is in table order.
                    int rd = e.Row.GetIndex();
                    int ci = e.Column.DisplayIndex;

                    DataGridCellDetails details = new DataGridCellDetails()
                    {
                        RowIndex = rd,
                        ColumnIndex = ci,
                        CellValue = cellVal
                    };
                    // The command sees only edits that IgnoreDetails lets through.
                    if (!IgnoreDetails(details))
                    {
                        cmd.Execute(details);
                    }
                    // The clone is stored even when the details were ignored, so the next edit is
                    // always compared with the last edit ending, whether or not it was sent.
                    _oldDetails = details.Clone();

                }
            }
        }

        /// <summary>
        /// A negative row index is always dropped. An empty or all-space value is dropped only when
        /// it lands on the same cell as the previous edit. For example, a first edit of "" at (2,3)
        /// is sent because _oldDetails is null; a later "  " at (2,3) is dropped; "  " at (2,4) is
        /// sent. Because _oldDetails is static, an edit in one grid can suppress the next one in
        /// another grid at the same indexes.
        /// </summary>
        private static bool IgnoreDetails(DataGridCellDetails details)
        {
            bool ignore = false;
            //lose the header creation selection shenanigans
            if (details.RowIndex < 0)
            {
                ignore = true;
            }
            //lose the empty presses on non edited cell updates
            //but we can't ignore the first one.
            else if (_oldDetails != null && string.IsNullOrEmpty(details.CellValue.ToString().Trim()) &&
                details.RowIndex == _oldDetails.RowIndex && details.ColumnIndex == _oldDetails.ColumnIndex)
            {
                ignore = true;
            }
            return ignore;
        }

        /// <summary>
        /// Runs whenever the current cell moves. No command, or no current column as happens when
        /// the current cell is cleared, means nothing is sent.
        /// </summary>
        private static void dg_CurrentCellChanged(object sender, EventArgs e)
        {
            //call the selected cell changed handler
            ICommand cmd = GetSelectedCellChanged((DependencyObject)sender);
            if (cmd != null)
            {
                // The as cast is used without a null check. The RhinoDataGrid check in
                // OnSelectedCellChanged is what guarantees it holds.
                RhinoDataGrid dg = sender as RhinoDataGrid;
                if (dg.CurrentColumn != null)
                {
                    DataGridCellDetails details = null;
                    try
                    {
                        // The display index is used directly as the DataRow column ordinal. The
                        // value read therefore matches the shown column only while display order
                        // equals table column order.
                        int colIndex = dg.CurrentColumn.DisplayIndex;
                        DataGridCellInfo cell = dg.CurrentCell;
                        // Items must be DataRowView. Any other item type throws
                        // InvalidCastException, which is not caught. A null item cast to
                        // DataRowView gives null, and the .Row access then throws the
                        // NullReferenceException caught below.
                        DataRow row = ((DataRowView)cell.Item).Row;

                        // This is the index in the underlying DataTable, not in the grid's sorted
                        // or filtered view.
                        int rowIndex = row.Table.Rows.IndexOf(row);
                        string cellVal = (row[colIndex]).ToString();

                        details = new DataGridCellDetails()
                        {
                            RowIndex = rowIndex,
                            ColumnIndex = colIndex,
                            CellValue = cellVal
                        };

                    }
                    catch (NullReferenceException)
                    {
                    }

                    // The command still runs when the NullReferenceException was caught, and then
                    // receives null, so handlers must accept a null parameter.
                    cmd.Execute(details);
                }
            }
        }

        /// <summary>
        /// Gets the SelectedCellChanged command property
        /// </summary>
        public static ICommand GetSelectedCellChanged(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SelectedCellChangedProperty);
        }

        public static void SetSelectedCellChanged(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SelectedCellChangedProperty, value);
        }


        #endregion

        #region Templates

        /// <summary>
        /// Applied to cells inside the GridAdornerDetails range by AddAdorners, Row_Loaded and
        /// dg_Loaded.
        /// </summary>
        public static readonly DependencyProperty HighlightCellTemplateProperty =
            DependencyProperty.RegisterAttached("HighlightCellTemplate", typeof(ControlTemplate), typeof(DataGridProperties));

        /// <summary>
        /// The template put back on cells leaving the range, through RemoveAdorners and
        /// dg_UnloadingRow.
        /// </summary>
        public static readonly DependencyProperty CellTemplateProperty =
            DependencyProperty.RegisterAttached("CellTemplate", typeof(ControlTemplate), typeof(DataGridProperties));

        public static ControlTemplate GetHighlightCellTemplate(DependencyObject obj)
        {
            return (ControlTemplate)obj.GetValue(HighlightCellTemplateProperty);
        }
        public static void SetHighlightCellTemplate(DependencyObject obj, ControlTemplate temp)
        { 
            obj.SetValue(HighlightCellTemplateProperty, temp);
        }

        public static ControlTemplate GetCellTemplate(DependencyObject obj)
        {
            return (ControlTemplate)obj.GetValue(CellTemplateProperty);
        }
        public static void SetCellTemplate(DependencyObject obj, ControlTemplate temp)
        {
            obj.SetValue(CellTemplateProperty, temp);
        }

        #endregion

        #region GridAdornerDetails

        /// <summary>
        /// details bind property - updates the highlighted cells if it changes
        /// </summary>
        public static readonly DependencyProperty GridAdornerDetailsProperty =
            DependencyProperty.RegisterAttached("GridAdornerDetails", typeof(GridAdornerDetails), typeof(DataGridProperties),
            new FrameworkPropertyMetadata(null, OnGridAdornerDetailsChanged));

        /// <summary>
        /// Only plain DataGrid is required here, not RhinoDataGrid. The Loaded listener added below
        /// is never removed, even when the details are cleared.
        /// </summary>
        public static void OnGridAdornerDetailsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DataGrid rData = obj as DataGrid;
            if (rData == null)
            {
                throw new ArgumentException("GridAdornerDetails property can only be attached to a data grid");
            }
            if (args.NewValue != null)
            {
                FrameworkElementLoadedManager.AddListener(rData, Instance);
                // With no columns yet, nothing is restyled now. The Loaded listener then does the
                // work once the grid loads.
                if (rData.Columns.Count > 0)
                {
                    int lastRow = -1;
                    int lastColumn = -1;
                    // LastCell is given the column count for both the old and new details before
                    // any range check. This is the same call that RowInDetails falls back on when
                    // LastRow throws.
                    if (args.OldValue != null)
                    {
                        (args.OldValue as GridAdornerDetails).LastCell(rData.Columns.Count, out lastRow, out lastColumn);
                    }
                    if (args.NewValue != null)
                    {
                        (args.NewValue as GridAdornerDetails).LastCell(rData.Columns.Count, out lastRow, out lastColumn);
                    }
                    // Forces a layout pass before the tracked rows are restyled.
                    rData.UpdateLayout();
                    if (args.OldValue != null)
                    {
                        // The old range is reset to the plain template before the new range is
                        // highlighted. Where the two overlap, the cells end up highlighted.
                        RemoveAdorners(rData, (GridAdornerDetails)args.OldValue);
                    }
                    AddAdorners(rData, (GridAdornerDetails)args.NewValue);
                }
            }
            else if (args.OldValue != null && rData.Columns.Count > 0)
            {
                // Clearing the details only restores the old range to the plain template; nothing
                // else is undone.
                rData.UpdateLayout();
                RemoveAdorners(rData, (GridAdornerDetails)args.OldValue);
            }
        }

        private static void dg_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid rData = sender as DataGrid;
            // These subscriptions are made each time the grid raises Loaded, and only after
            // GridAdornerDetails has been set.
            DataGridRowLoadingManager.AddListener(rData, Instance);
            DataGridRowUnLoadingManager.AddListener(rData, Instance);
            GridAdornerDetails details = GetGridAdornerDetails(rData);
            if (details != null)
            {
                // Only the start cell is highlighted here. The rest of the range is styled row by
                // row as rows load, through Row_Loaded.
                DataGridCell cell = DataGridHelper.GetCell(rData, details.RowStart, details.ColumnStart);
                if (cell == null)
                {
                    //bring the first row into view so its cells get generated
                    rData.ScrollIntoView(rData.Items[details.RowStart]);
                    // The lookup is retried once after WaitFor at SystemIdle priority. If the cell
                    // is still missing, the start cell keeps its template.
                    ThreadHelpers.WaitFor(TimeSpan.Zero, DispatcherPriority.SystemIdle);
                    cell = DataGridHelper.GetCell(rData, details.RowStart, details.ColumnStart);
                }
                if (cell != null)
                {
                    cell.Template = GetHighlightCellTemplate(rData);
                }
            }
        }

        private static void dg_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Drops this row's reference and any that are already dead, so Rows does not grow with
            // rows that come and go during scrolling.
            Instance.Rows.RemoveAll(r => !r.TryGetTarget(out var target) || target == e.Row);
            DataGrid rData = sender as DataGrid;
            int rowIndex = rData.Items.IndexOf(e.Row.Item);
            GridAdornerDetails details = GetGridAdornerDetails(rData);
            if (RowInDetails(rData, rowIndex, details))
            {
                // A row inside the range gets the plain template back before it unloads. If its
                // container later shows another item, it does not carry the highlight with it.
                MarchThruRow(rData, e.Row, details, GetCellTemplate(rData));
            }
        }

        /// <summary>
        /// At LoadingRow the row's cells are not ready yet, so templates are applied on its Loaded
        /// event. The row stays in Rows until it unloads or is collected.
        /// </summary>
        private static void dg_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            Instance.Rows.Add(new WeakReference<DataGridRow>(e.Row));
            // The handler is removed again inside Row_Loaded, so each LoadingRow yields exactly
            // one Row_Loaded call for that row.
            e.Row.Loaded += Row_Loaded;
        }

        private static void Row_Loaded(object sender, RoutedEventArgs e)
        {
            // The as cast is unchecked, so this relies on the Loaded event coming from the row
            // itself.
            DataGridRow row = e.OriginalSource as DataGridRow;
            row.Loaded -= Row_Loaded;
            // The owning grid is found from the row because this handler has no direct reference
            // to it.
            DataGrid rData = DataGridHelper.GetDataGridFromChild(row);
            int rowIndex = rData.Items.IndexOf(row.Item);
            GridAdornerDetails details = GetGridAdornerDetails(rData);
            if (RowInDetails(rData, rowIndex, details))
            {
                MarchThruRow(rData, row, details, GetHighlightCellTemplate(rData));
            }
        }

        private static void RemoveAdorners(DataGrid dg, GridAdornerDetails details)
        {
            // Restoring uses exactly the same walk as highlighting; only the template differs.
            MarchThruRows(dg, details, GetCellTemplate(dg));
        }

        private static void AddAdorners(DataGrid dg, GridAdornerDetails details)
        {
            MarchThruRows(dg, details, GetHighlightCellTemplate(dg));
        }

        /// <summary>
        /// Walks every tracked row of every grid. A row from another grid normally gives IndexOf of
        /// -1 in dg and is skipped by RowInDetails. Collected rows are skipped but left in the
        /// list.
        /// </summary>
        private static void MarchThruRows(DataGrid dg, GridAdornerDetails details, ControlTemplate celltemp)
        {
            int rowIndex;
            foreach (var rowRef in Instance.Rows)
            {
                if (!rowRef.TryGetTarget(out var row))
                    continue;
                rowIndex = dg.Items.IndexOf(row.Item);
                if (RowInDetails(dg, rowIndex, details))
                {
                    MarchThruRow(dg, row, details, celltemp);
                }
            }
        }

        /// <summary>
        /// Picks the columns of one row to restyle. In Row direction the range reads across rows:
        /// the first row starts at ColumnStart, the last row ends at LastColumn, and rows between
        /// cover 0 to ColumnsPerRow. For example, ColumnsPerRow 4, RowStart 2, ColumnStart 3,
        /// LastRow 4, LastColumn 1 styles row 2 columns 3..4, row 3 columns 0..4 and row 4 columns
        /// 0..1.
        /// </summary>
        private static void MarchThruRow(DataGrid dg, DataGridRow row, GridAdornerDetails details, ControlTemplate celltemp)
        {
            int firstColumn = 0;
            int lastColumn = details.ColumnsPerRow;
            int rowIndex = dg.Items.IndexOf(row.Item);
            if (details.Direction == ESerializationDirection.Row)
            {
                // When RowStart equals LastRow, only this branch runs, so such a row keeps
                // ColumnsPerRow as its end rather than LastColumn.
                if (rowIndex == details.RowStart)
                {
                    firstColumn = details.ColumnStart;
                }
                else if (rowIndex == details.LastRow)
                {
                    lastColumn = details.LastColumn;
                }
            }
            else
            {
                // In any other direction the range is the single column ColumnStart, on every row
                // from RowStart to LastRow.
                firstColumn = details.ColumnStart;
                lastColumn = firstColumn;
            }
            // Both ends are inclusive. Columns for which GetCell finds no cell are skipped.
            for (int col = firstColumn; col <= lastColumn; col++)
            {
                DataGridCell cell = DataGridHelper.GetCell(row, col);
                if (cell != null)
                {
                    cell.Template = celltemp;
                }
            }
        }

        /// <summary>
        /// The range is inclusive at both ends. A row index of -1, which IndexOf gives for an item
        /// not in this grid, falls outside it whenever RowStart is zero or more. With no details,
        /// no row is in the range.
        /// </summary>
        private static bool RowInDetails(DataGrid dg, int rowIndex, GridAdornerDetails details)
        {
            bool inDetails = false;
            if (details == null)
            {
                return false;
            }
            try
            {
                // Reading LastRow throws ArgumentException until LastCell has been run on these
                // details.
                if (rowIndex >= details.RowStart && rowIndex <= details.LastRow)
                {
                    inDetails = true;
                }
            }
            catch (ArgumentException)
            {
                //the last cell has not been calculated yet
                int lastRow, lastColumn;
                // LastCell is run with the grid's column count, then LastRow is probed once. If it
                // still throws, the row counts as outside the range.
                details.LastCell(dg.Columns.Count, out lastRow, out lastColumn);
                try
                {
                    int checkRow = details.LastRow;
                }
                catch (ArgumentException)
                {
                    return false;
                }
                // The recursion runs again only after the probe of LastRow succeeded, so the retry
                // takes the normal path.
                return RowInDetails(dg, rowIndex, details);
            }
            return inDetails;
        }

        /// <summary>
        /// Gets the GridAdornerDetails property
        /// </summary>
        public static GridAdornerDetails GetGridAdornerDetails(DependencyObject obj)
        {
            return (GridAdornerDetails)obj.GetValue(GridAdornerDetailsProperty);
        }

        public static void SetGridAdornerDetails(DependencyObject obj, ICommand value)
        {
            obj.SetValue(GridAdornerDetailsProperty, value);
        }


        #endregion

        #region ScrollSelectedItemIntoView

        /// <summary>
        /// scrolls the selected item into view when set
        /// </summary>
        public static readonly DependencyProperty ScrollSelectedItemIntoViewProperty =
            DependencyProperty.RegisterAttached("ScrollSelectedItemIntoView", typeof(bool), typeof(DataGridProperties),
            new FrameworkPropertyMetadata(false, OnScrollSelectedItemIntoViewChanged));


        /// <summary>
        /// Gets the ScrollSelectedItemIntoView property
        /// </summary>
        public static bool GetScrollSelectedItemIntoView(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollSelectedItemIntoViewProperty);
        }

        public static void SetScrollSelectedItemIntoView(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollSelectedItemIntoViewProperty, value);
        }

        /// <summary>
        /// Unlike the other callbacks, a non-DataGrid target throws a plain Exception here. True
        /// subscribes to selection changes and false unsubscribes.
        /// </summary>
        private static void OnScrollSelectedItemIntoViewChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DataGrid rdg = obj as DataGrid;
            if (rdg == null)
            {
                throw new Exception("ScrollSelectedItemIntoView property can only be attached to a DataGrid");
            }

            if ((bool)args.NewValue)
            {
                DataGridSelectionChangedManager.AddListener(rdg, DataGridProperties.Instance);
            }
            else
            {
                DataGridSelectionChangedManager.RemoveListener(rdg, DataGridProperties.Instance);
            }
        }

        private static void dg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is scrolled to. A change that only removes items
            // scrolls nothing.
            if (e.AddedItems.Count > 0)
            {
                DataGrid rData = sender as DataGrid;
                rData.ScrollIntoView(e.AddedItems[0]);
            }
        }

        #endregion

        #region IsMouseOverParentColumn
        /// <summary>
        /// This flag and the bool flags that follow have no change callback. They are only stored,
        /// and nothing in this class reads or sets them.
        /// </summary>
        public static readonly DependencyProperty IsMouseOverParentColumnProperty =
            DependencyProperty.RegisterAttached("IsMouseOverParentColumn", typeof(bool), typeof(DataGridProperties));

        public static bool GetIsMouseOverParentColumn(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverParentColumnProperty);
        }
        public static void SetIsMouseOverParentColumn(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverParentColumnProperty, value);
        }
        #endregion 

        #region IsMouseOverGridCellColumnHeader

        public static readonly DependencyProperty IsMouseOverGridCellColumnHeaderProperty =
            DependencyProperty.RegisterAttached("IsMouseOverGridCellColumnHeader", typeof(bool), typeof(DataGridProperties));
        public static bool GetIsMouseOverGridCellColumnHeader(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverGridCellColumnHeaderProperty);
        }
        public static void SetIsMouseOverGridCellColumnHeader(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverGridCellColumnHeaderProperty, value);
        }
        #endregion 

        #region IsMouseOverGridCellRowHeader

        public static readonly DependencyProperty IsMouseOverGridCellRowHeaderProperty =
            DependencyProperty.RegisterAttached("IsMouseOverGridCellRowHeader", typeof(bool), typeof(DataGridProperties));
        public static bool GetIsMouseOverGridCellRowHeader(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverGridCellRowHeaderProperty);
        }
        public static void SetIsMouseOverGridCellRowHeader(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverGridCellRowHeaderProperty, value);
        }
        #endregion 

        #region IsMouseOverGridRowHeaderButton
        public static readonly DependencyProperty IsMouseOverGridRowHeaderButtonProperty =
            DependencyProperty.RegisterAttached("IsMouseOverGridRowHeaderButton", typeof(bool), typeof(DataGridProperties));
        public static bool GetIsMouseOverGridRowHeaderButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverGridRowHeaderButtonProperty);
        }
        public static void SetIsMouseOverGridRowHeaderButton(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverGridRowHeaderButtonProperty, value);
        }
        #endregion 

        #region IsMouseOverGridColumnHeaderButton
        public static readonly DependencyProperty IsMouseOverGridColumnHeaderButtonProperty =
            DependencyProperty.RegisterAttached("IsMouseOverGridColumnHeaderButton", typeof(bool), typeof(DataGridProperties));
        public static bool GetIsMouseOverGridColumnHeaderButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverGridColumnHeaderButtonProperty);
        }
        public static void SetIsMouseOverGridColumnHeaderButton(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverGridColumnHeaderButtonProperty, value);
        }
        #endregion 

        #region IsMouseOverGridRowHeader

        public static readonly DependencyProperty IsMouseOverGridRowHeaderProperty =
            DependencyProperty.RegisterAttached("IsMouseOverGridRowHeader", typeof(bool), typeof(DataGridProperties));
        public static bool GetIsMouseOverGridRowHeader(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverGridRowHeaderProperty);
        }
        public static void SetIsMouseOverGridRowHeader(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverGridRowHeaderProperty, value);
        }
        #endregion 

        #region IsDataGridCellSelected

        public static readonly DependencyProperty IsDataGridCellSelectedProperty =
            DependencyProperty.RegisterAttached("IsDataGridCellSelected", typeof(bool), typeof(DataGridProperties));
        public static bool GetIsDataGridCellSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDataGridCellSelectedProperty);
        }
        public static void SetIsDataGridCellSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDataGridCellSelectedProperty, value);
        }
        #endregion 

        #region IsDataGridRowNotSelected

        public static readonly DependencyProperty IsDataGridRowNotSelectedProperty =
            DependencyProperty.RegisterAttached("IsDataGridRowNotSelected", typeof(bool), typeof(DataGridProperties));
        public static bool GetIsDataGridRowNotSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDataGridRowNotSelectedProperty);
        }
        public static void SetIsDataGridRowNotSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDataGridRowNotSelectedProperty, value);
        }
        #endregion 

        #region IsMouseOverHeaderButton

        public static readonly DependencyProperty IsMouseOverHeaderButtonProperty =
            DependencyProperty.RegisterAttached("IsMouseOverHeaderButton", typeof(bool), typeof(DataGridProperties));
        public static bool GetIsMouseOverHeaderButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverHeaderButtonProperty);
        }
        public static void SetIsMouseOverHeaderButton(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverHeaderButtonProperty, value);
        }
        #endregion 

        #region HasRowError

        /// <summary>
        /// Like the flags above, HasRowError is plain storage with a false default and no callback.
        /// </summary>
        public static readonly DependencyProperty HasRowErrorProperty =
            DependencyProperty.RegisterAttached("HasRowError", typeof(bool), typeof(DataGridProperties));
        public static bool GetHasRowError(DependencyObject obj)
        {
            return (bool)obj.GetValue(HasRowErrorProperty);
        }
        public static void SetHasRowError(DependencyObject obj, bool value)
        {
            obj.SetValue(HasRowErrorProperty, value);
        }
        #endregion 

        #endregion

        /// <summary>
        /// Dispatches each weak event to the static handler for its manager type. The event args
        /// are cast with as, so args of an unexpected type reach the handler as null.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Starts true and is never set false, so every call returns true, including calls for
            // a manager type not listed here.
            bool handled = true;
            if (managerType == typeof(DataGridCurrentCellChangedManager))
            {
                DataGridProperties.dg_CurrentCellChanged(sender, e);
                handled = true;
            }
            else if (managerType == typeof(DataGridCellEditEndingManager))
            {
                DataGridProperties.dg_CellEditEnding(sender, e as DataGridCellEditEndingEventArgs);
                handled = true;
            }
            else if (managerType == typeof(FrameworkElementLoadedManager))
            {
                DataGridProperties.dg_Loaded(sender, e as RoutedEventArgs);
                handled = true;
            }
            else if (managerType == typeof(DataGridSelectionChangedManager))
            {
                DataGridProperties.dg_SelectionChanged(sender, e as SelectionChangedEventArgs);
                handled = true;
            }
            else if (managerType == typeof(DataGridColumnCollectionChangingManager))
            {
                DataGridProperties.dg_ColumnCollectionChanging(sender, e as CollectionChangeEventArgs);
                handled = true;
            }
            else if (managerType == typeof(DataGridRowLoadingManager))
            {
                DataGridProperties.dg_LoadingRow(sender, e as DataGridRowEventArgs);
                handled = true;
            }
            else if (managerType == typeof(DataGridRowUnLoadingManager))
            {
                // The row-unloading branch reaches the same true result through the initial value
                // rather than its own assignment.
                DataGridProperties.dg_UnloadingRow(sender, e as DataGridRowEventArgs);
            }
            return handled;
        }
    }
}
