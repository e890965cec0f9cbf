/*
 * Builds a GridView's columns and its ListView's item list from a DataTable through attached
 * properties. It also adds three optional ListView behaviours: scrolling the selected item into
 * view, an adorner over the column under the pointer, and a command run on header clicks.
 * DataSource and ListView are both attached to the GridView, and whichever of them is set second
 * triggers SetUpGridView. ShowCheckColumn and CheckColumnBindingPath are read only during that
 * build, so they must be set before it. The optional check column keeps a header check box and the
 * row check boxes in step through the static _preventRowSelectionChange flag. Each event
 * subscription goes through a weak event manager with the one shared Instance as listener, and
 * ReceiveWeakEvent routes each event to its static handler by manager type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;
using DYMO.WPFCommon.WeakEvent;
using DYMO.WPFCommon.WeakEvent.Managers;

namespace DYMO.WPFCommon.AttachedProperties
{
    /// <summary>
    /// Apart from ReceiveWeakEvent, all members are static; the private instance exists so there is
    /// an IWeakEventListener object to hand to the weak event managers.
    /// </summary>
    public class ListViewLoader : IWeakEventListener
    {
        private static ListViewLoader _instance;

        public static readonly FrameworkPropertyMetadata meta =
            new FrameworkPropertyMetadata(
                null, 
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                FrameworkPropertyMetadataOptions.AffectsParentArrange |
                FrameworkPropertyMetadataOptions.AffectsRender,
                DataSourceChanged);

        /// <summary>
        /// Attached to the GridView. A change rebuilds the columns and items only when ListView is
        /// already set on the same GridView, and a null table changes nothing.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.RegisterAttached("DataSource", typeof (DataTable), typeof (ListViewLoader),
                                                new PropertyMetadata(null, DataSourceChanged));

        /// <summary>
        /// Attached to the GridView, naming the ListView whose ItemsSource receives the rows;
        /// setting it builds only when DataSource is already set.
        /// </summary>
        public static readonly DependencyProperty ListViewProperty =
            DependencyProperty.RegisterAttached("ListView", typeof(ListView), typeof(ListViewLoader),
                                                new PropertyMetadata(null, ListViewChanged));

        /// <summary>
        /// Has no change callback and defaults to false. It is read once per build in
        /// SetUpGridView, so changing it later has no effect until DataSource or ListView changes
        /// again.
        /// </summary>
        public static readonly DependencyProperty ShowCheckColumnProperty =
            DependencyProperty.RegisterAttached("ShowCheckColumn", typeof(bool), typeof(ListViewLoader));

        /// <summary>
        /// Read from the ListView in GridLoaded and used as the item background for rows whose
        /// DataRow has errors.
        /// </summary>
        public static readonly DependencyProperty RowErrorBackgroundProperty =
            DependencyProperty.RegisterAttached("RowErrorBackground", typeof (Brush), typeof (ListViewLoader),
                                                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.NotDataBindable));

        /// <summary>
        /// Read from the GridView. It names the DataTable column that the row check boxes bind to
        /// and write into, and that column is left out of the ordinary text columns.
        /// </summary>
        public static readonly DependencyProperty CheckColumnBindingPathProperty =
            DependencyProperty.RegisterAttached("CheckColumnBindingPath", typeof (string), typeof (ListViewLoader));

        /// <summary>
        /// Works on any ListBox, ListView included; true keeps the selected item scrolled into view
        /// after every selection change.
        /// </summary>
        public static readonly DependencyProperty ScrollSelectedItemIntoViewProperty =
            DependencyProperty.RegisterAttached("ScrollSelectedItemIntoView", typeof (bool), typeof (ListViewLoader),
                                                new FrameworkPropertyMetadata(false, OnScrollSelectedItemIntoViewChanged));

        /// <summary>
        /// Attached to a ListView; while it is non-null, moving the pointer shows an adorner built
        /// from this template over the whole column under the pointer.
        /// </summary>
        public static readonly DependencyProperty GridViewColumnMouseOverAdornerTemplateProperty =
            DependencyProperty.RegisterAttached("GridViewColumnMouseOverAdornerTemplate", typeof(DataTemplate), typeof(ListViewLoader),
                                                new FrameworkPropertyMetadata(null, OnGridViewColumnMouseOverAdornerTemplateChanged));

        /// <summary>
        /// Attached to a ListView; the command runs with the clicked header's Content as its
        /// parameter.
        /// </summary>
        public static readonly DependencyProperty GridViewColumnHeaderClickCommandProperty =
            DependencyProperty.RegisterAttached("GridViewColumnHeaderClickCommand", typeof(ICommand), typeof(ListViewLoader),
                                                new FrameworkPropertyMetadata(null, OnGridViewColumnHeaderClickCommandChanged));

        /// <summary>
        /// Created on first use and reused, so RemoveListener receives the same listener object
        /// that AddListener registered.
        /// </summary>
        private static ListViewLoader Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ListViewLoader();
                }

                return _instance;
            }
        }

        private ListViewLoader()
        {
        }

        public static void SetListView(DependencyObject target, ListView value)
        {
            target.SetValue(ListViewProperty, value);
        }

        /// <summary>
        /// ListViewChanged and DataSourceChanged mirror each other: each reads the other property
        /// from the GridView, so the build happens once both are set, in whatever order XAML sets
        /// them. Objects other than a GridView are ignored.
        /// </summary>
        private static void ListViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is GridView)
            {
                GridView targetGridView = d as GridView;
                ListView lvTarget = (ListView) e.NewValue;
                if (lvTarget == null)
                {
                    return;
                }

                DataTable table = (DataTable) d.GetValue(DataSourceProperty);
                if (table != null)
                {
                    SetUpGridView(targetGridView, lvTarget, table);
                }
            }
        }
        
        public static void SetDataSource(DependencyObject target, DataTable value)
        {
            target.SetValue(DataSourceProperty, value);
        }

        /// <summary>
        /// Also runs when DataSource is replaced later, rebuilding the columns and items from the
        /// new table.
        /// </summary>
        private static void DataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is GridView)
            {
                GridView targetGridView = d as GridView;
                ListView lvTarget = (ListView) d.GetValue(ListViewProperty);
                if (lvTarget == null)
                {
                    return;
                }

                DataTable table = e.NewValue as DataTable;
                if (table != null)
                {
                    SetUpGridView(targetGridView, lvTarget, table);
                }
            }
        }

        /// <summary>
        /// Rebuilds from scratch: clears the columns, adds the optional check column at index 0,
        /// adds one text column per DataTable column, and finally replaces the items with the
        /// table's non-empty rows.
        /// </summary>
        private static void SetUpGridView(GridView target, ListView lvTarget, DataTable table)
        {
            Trace.WriteLine(string.Format("ListViewLoader DataSourceChanged: {0}", table.TableName));
            target.Columns.Clear();

            //If we want a check column -> will be added with index 0
            if ((bool)target.GetValue(ShowCheckColumnProperty))
            {
                GridViewColumn gvc = new GridViewColumn();

                //Cell template to be shown - check in this one
                DataTemplate dt = new DataTemplate();

                // The Grid holds the check box as child 0 and the warning image as child 1;
                // GridLoaded switches their visibility by these indexes, so the append order
                // matters.
                FrameworkElementFactory fefGrid = new FrameworkElementFactory(typeof (Grid));
                fefGrid.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(GridLoaded));

                FrameworkElementFactory fef = new FrameworkElementFactory(typeof(CheckBox));
                fef.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                fef.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                // Both events go to one handler, which tells them apart by the routed event's
                // name.
                fef.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(RowSelectionChanged));
                fef.AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(RowSelectionChanged));
                // Each cell's DataContext is the row's DataRowView, so this TwoWay binding reads
                // and writes the DataTable column named by CheckColumnBindingPath.
                Binding b = new Binding(GetCheckColumnBindingPath(target));
                b.Mode = BindingMode.TwoWay;
                fef.SetBinding(ToggleButton.IsCheckedProperty, b);
                fefGrid.AppendChild(fef);

                // A 16 by 16 image stacked in the same Grid cell as the check box; GridLoaded
                // decides which of the two is visible.
                FrameworkElementFactory fefImage = new FrameworkElementFactory(typeof(Image));
                fefImage.SetValue(FrameworkElement.HeightProperty, 16D);
                fefImage.SetValue(FrameworkElement.WidthProperty, 16D);
                BitmapImage bm = new BitmapImage();
                bm.BeginInit();
                bm.UriSource = new Uri("pack://application:,,,/DYMO.CALROREX;component/Resources/Warning.png");
                bm.EndInit();
                fefImage.SetValue(Image.SourceProperty, bm);
                fefGrid.AppendChild(fefImage);

                dt.VisualTree = fefGrid;
                gvc.CellTemplate = dt;
                
                //Template for column header - used to show and hide column values
                dt = new DataTemplate();
                fef = new FrameworkElementFactory(typeof(CheckBox));
                fef.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(HeaderSelected));
                fef.AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(HeaderUnselected));
                // RowSelectionChanged finds the header check box by this name inside the ListView,
                // so the two names must match.
                fef.SetValue(FrameworkElement.NameProperty, "headerChk");
                dt.VisualTree = fef;
                gvc.HeaderTemplate = dt;

                target.Columns.Add(gvc);

                lvTarget.ItemBindingGroup = new BindingGroup();
            }

            // Example: columns Selected, Name and Qty with CheckColumnBindingPath "Selected" give
            // text columns Name and Qty after the check column. Their headers show the Caption,
            // while the binding uses the ColumnName.
            foreach (DataColumn col in table.Columns)
            {
                if (col.ColumnName != GetCheckColumnBindingPath(target))
                {
                    GridViewColumn gvc = new GridViewColumn();
                    gvc.Header = col.Caption;
                    gvc.DisplayMemberBinding = new Binding(col.ColumnName);
                    target.Columns.Add(gvc);
                }
            }

            // Enumerating DefaultView keeps the view's current sort and filter. Rows whose cells
            // are all null or empty text are left out, so the list can hold fewer items than the
            // table has rows.
            List<DataRowView> datasource = new List<DataRowView>();
            foreach (DataRowView row in table.DefaultView)
            {
                if (!IsRowEmpty(row.Row))
                {
                    datasource.Add(row);
                }
            }

            lvTarget.ItemsSource = null;
            lvTarget.ItemsSource = datasource;

            // When there are items, the first is selected; when there are none, SelectedIndex is
            // left untouched.
            if (datasource.Count > 0)
            {
                lvTarget.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Runs each time a check-cell Grid loads. For a row with errors, a RowError of exactly
        /// "hideCheck" shows the warning image instead of the check box, and any other error text
        /// keeps the check box; both error cases paint the item with RowErrorBackground. A row
        /// without errors shows the check box on a transparent background.
        /// </summary>
        private static void GridLoaded(object sender, RoutedEventArgs args)
        {
            Grid grid = sender as Grid;
            ListViewItem listViewItem = VisualTreeHelpers.FindVisualParent<ListViewItem>(grid);
            
            if (listViewItem != null)
            {
                ListView lv = VisualTreeHelpers.FindVisualParent<ListView>(listViewItem);

                // The item content is a DataRowView because SetUpGridView fills ItemsSource with
                // DataRowView objects.
                DataRow row = (listViewItem.Content as DataRowView).Row;
                if (row.HasErrors)
                {
                    string error = (listViewItem.Content as DataRowView).Row.RowError;
                    if (error.Equals("hideCheck"))
                    {
                        grid.Children[0].Visibility = Visibility.Hidden;
                        grid.Children[1].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        grid.Children[0].Visibility = Visibility.Visible;
                        grid.Children[1].Visibility = Visibility.Hidden;
                    }

                    listViewItem.Background = GetRowErrorBackground(lv);
                }
                else
                {
                    grid.Children[0].Visibility = Visibility.Visible;
                    grid.Children[1].Visibility = Visibility.Hidden;

                    listViewItem.Background = new SolidColorBrush(Colors.Transparent);
                }
            }
        }

        /// <summary>
        /// When the header check box is ticked, ModifyIsSelected sets every row's check column to
        /// true.
        /// </summary>
        private static void HeaderSelected(object sender, RoutedEventArgs args)
        {
            CheckBox currentCheckBox = sender as CheckBox;
            ModifyIsSelected(currentCheckBox, true);
        }

        private static void HeaderUnselected(object sender, RoutedEventArgs args)
        {
            CheckBox currentCheckBox = sender as CheckBox;
            ModifyIsSelected(currentCheckBox, false);
        }

        #region Private events "pattern"

        /// <summary>
        /// Static and shared by every ListView. It is set while RowSelectionChanged changes the
        /// header check box itself, so ModifyIsSelected returns early and doesn't overwrite every
        /// row; RowSelectionChanged also returns early while it is set.
        /// </summary>
        private static bool _preventRowSelectionChange = false;

        /// <summary>
        /// Runs for every row check box change. It writes the new value into the row, unchecks the
        /// header when any row is unchecked, and checks the header when a check leaves every listed
        /// row checked.
        /// </summary>
        private static void RowSelectionChanged(object sender, RoutedEventArgs args)
        {
            //Prevent selection change for row - (if the headerChk selection is true or false)
            if (_preventRowSelectionChange) return;

            ListView parent = VisualTreeHelpers.FindVisualParent<ListView>(sender as CheckBox);
            if (parent != null)
            {
                // Without the header check box, the row handler does nothing beyond what the
                // binding does.
                CheckBox headerChk = VisualTreeHelpers.FindVisualChild<CheckBox>(parent, "headerChk");

                if (headerChk != null)
                {
                    // "Checked" doesn't contain "Unchecked", so only the Unchecked event yields
                    // true here.
                    bool isUncheckedEvent = args.RoutedEvent.Name.Contains("Unchecked");
                    ListViewItem lwi = VisualTreeHelpers.FindVisualParent<ListViewItem>(sender as CheckBox);

                    (lwi.Content as DataRowView).Row[GetCheckColumnBindingPath(parent.View)] = !isUncheckedEvent;

                    // The flag keeps HeaderUnselected from clearing every row when only this one
                    // row was unchecked.
                    if (isUncheckedEvent)
                    {
                        _preventRowSelectionChange = true;
                        headerChk.IsChecked = false;
                        _preventRowSelectionChange = false;
                    }
                    else
                    {
                        // A check column value that isn't a bool, such as a database null, counts
                        // as unchecked. Rows
                        // with errors are counted out. With 5 items all checked and 1 in error, 4
                        // != 5, so the header stays unchecked.
                        IEnumerable<DataRowView> selection = parent.Items.Cast<DataRowView>().
                            Where(drv => true.Equals(drv.Row[GetCheckColumnBindingPath(parent.View)]) && !drv.Row.HasErrors);
                        if (selection.Count() == parent.Items.Count)
                        {
                            // Without the flag, HeaderSelected would run ModifyIsSelected(true)
                            // and set the check column on every row again.
                            _preventRowSelectionChange = true;
                            headerChk.IsChecked = true;
                            _preventRowSelectionChange = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the value into the check column of every item in the ListView, rows with errors
        /// included.
        /// </summary>
        private static void ModifyIsSelected(CheckBox cb, bool value)
        {
            //Prevent selecting/unselecting all events when the row is selected/unselected
            if (_preventRowSelectionChange) return;

            ListView parent = VisualTreeHelpers.FindVisualParent<ListView>(cb);
            if (parent != null)
            {
                foreach (DataRowView row in parent.Items)
                {
                    row.Row[GetCheckColumnBindingPath(parent.View)] = value;
                }
            }
        }

        /// <summary>
        /// DBNull.Value.ToString() is an empty string, so database nulls count as empty. Example:
        /// cells (DBNull, "", null) give true, while cells (DBNull, 0) give false because 0 prints
        /// as "0".
        /// </summary>
        private static bool IsRowEmpty(DataRow row)
        {
            foreach (var item in row.ItemArray)
            {
                if (item != null && !string.IsNullOrEmpty(item.ToString()))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        public static void SetShowCheckColumn(DependencyObject target, bool value)
        {
            target.SetValue(ShowCheckColumnProperty, value);
        }

        public static bool GetScrollSelectedItemIntoView(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollSelectedItemIntoViewProperty);
        }

        public static void SetScrollSelectedItemIntoView(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollSelectedItemIntoViewProperty, value);
        }
        /// <summary>
        /// Objects that aren't a ListBox are ignored. True adds the shared Instance as a weak
        /// SelectionChanged listener, and false removes it.
        /// </summary>
        private static void OnScrollSelectedItemIntoViewChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            
            ListBox lb = obj as ListBox;
            if (lb == null)
                return;
            
            if ((bool)args.NewValue)
            {
                WeakEventManagerBase<SelectionChangedEventManager, Selector>.AddListener(lb, Instance);
            }
            else
            {
                WeakEventManagerBase<SelectionChangedEventManager, Selector>.RemoveListener(lb, Instance);
            }
        }

        
        /// <summary>
        /// Reached through ReceiveWeakEvent; the event args are not used, only the list's new
        /// SelectedItem.
        /// </summary>
        private static void lb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            if (lb == null) return;
            lb.ScrollIntoView(lb.SelectedItem);
        }

        public static DataTemplate GetGridViewColumnMouseOverAdornerTemplate(DependencyObject obj)
        {
            return obj.GetValue(GridViewColumnMouseOverAdornerTemplateProperty) as DataTemplate;
        }

        public static void SetGridViewColumnMouseOverAdornerTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(GridViewColumnMouseOverAdornerTemplateProperty, value);
        }

        /// <summary>
        /// A non-null template subscribes PreviewMouseMove and MouseLeave on the ListView; null
        /// unsubscribes both.
        /// </summary>
        private static void OnGridViewColumnMouseOverAdornerTemplateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ListView view = obj as ListView;

            if (args.NewValue != null)
            {
                WeakEventManagerBase<MouseLeaveManager, UIElement>.AddListener(view, Instance);
                WeakEventManagerBase<PreviewMouseMoveManager, UIElement>.AddListener(view, Instance);
            }
            else
            {
                WeakEventManagerBase<MouseLeaveManager, UIElement>.RemoveListener(view, Instance);
                WeakEventManagerBase<PreviewMouseMoveManager, UIElement>.RemoveListener(view, Instance);
            }
        }

        /// <summary>
        /// Hit-tests at the pointer's X but at a fixed Y of 5 inside the list, so the test lands in
        /// the header row whatever row the pointer is over. The previous adorner is removed on
        /// every move over an element, and a new one is made only when a header of this GridView's
        /// columns is found.
        /// </summary>
        private static void view_MouseMove(object sender, MouseEventArgs e)
        {
            ListView view = sender as ListView;

            Point p = Mouse.GetPosition(view);

            p.Y = 5;
            UIElement hoverImmediateElement = null;

            HitTestResult result = VisualTreeHelper.HitTest(view, p);
            hoverImmediateElement = result != null ? result.VisualHit as UIElement : null;

            if (hoverImmediateElement != null)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(view);
                if (_previousAdorner != null)
                {
                    adornerLayer.Remove(_previousAdorner);
                }

                // The hit element may sit inside a header, contain one, or be the header itself,
                // so all three cases are tried in turn.
                GridViewColumnHeader gch = VisualTreeHelpers.FindVisualParent<GridViewColumnHeader>(hoverImmediateElement);
                gch = gch ?? VisualTreeHelpers.FindVisualChild<GridViewColumnHeader>(hoverImmediateElement);
                gch = gch ?? hoverImmediateElement as GridViewColumnHeader;

                if (gch != null)
                {
                    // IndexOf gives -1 when the header's Column isn't in this GridView's Columns,
                    // for instance a header with no Column; in that case no adorner is shown.
                    int colIndex = (view.View as GridView).Columns.IndexOf(gch.Column);
                    if (colIndex > -1)
                    {
                        //Adorner whole column
                        DraggedAdorner adorner = new DraggedAdorner(string.Empty,
                                                                            GetGridViewColumnMouseOverAdornerTemplate(view),
                                                                            gch, adornerLayer);
                        adorner.Width = gch.ActualWidth;

                        // The header's left edge in ListView coordinates, used to clip the adorner
                        // at the list's right edge.
                        p = gch.TranslatePoint(new Point(0, 0), view);

                        // Example: a list 300 wide with a header at X 250 that is 100 wide gives
                        // 350 > 300, so the width drops by 50 to 50, then drops again by the
                        // vertical scroll bar width when that bar is visible.
                        if (p.X + adorner.Width > view.ActualWidth)
                        {
                            adorner.Width -= p.X + adorner.Width - view.ActualWidth;
                            adorner.Width -= IsListViewScrollBarVisible(view, false) ? SystemParameters.VerticalScrollBarWidth : 0;
                        }

                        // The height covers the list from the top, less the horizontal scroll bar
                        // height when that bar shows, less 5.
                        adorner.Height = view.ActualHeight - 
                            (IsListViewScrollBarVisible(view, true)? SystemParameters.HorizontalScrollBarHeight : 0) - 5;
                        // Remembered so the next mouse move or MouseLeave can remove it from the
                        // adorner layer.
                        _previousAdorner = adorner;
                    }
                }
            }
        }

        /// <summary>
        /// Looks at the first ScrollViewer found under the ListView; when there is none, both bars
        /// count as hidden.
        /// </summary>
        private static bool IsListViewScrollBarVisible(ListView listView, bool checkHorizontal)
        {
            ScrollViewer view = VisualTreeHelpers.FindVisualChild<ScrollViewer>(listView);
            if (view == null) return false;

            if (checkHorizontal)
            {
                return view.ComputedHorizontalScrollBarVisibility == Visibility.Visible;
            }
            
            return view.ComputedVerticalScrollBarVisibility == Visibility.Visible;
        }

        /// <summary>
        /// Removes the last adorner when the pointer leaves the list; the catch covers an adorner
        /// layer lookup that returns null.
        /// </summary>
        private static void view_MouseLeave(object sender, MouseEventArgs e)
        {
            //Remove mouseOverAdorner on leave
            if (_previousAdorner != null)
            {
                ListView view = sender as ListView;
                try
                {
                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(view);
                    adornerLayer.Remove(_previousAdorner);
                }
                catch (NullReferenceException)
                {
                    //If layer is null nevermind we ran to the 'fake' columnHeader
                }
            }
        }

        /// <summary>
        /// One field for all ListViews using the mouse-over template, holding the adorner shown
        /// most recently.
        /// </summary>
        private static Adorner _previousAdorner = null;

        public static string GetCheckColumnBindingPath(DependencyObject obj)
        {
            return obj.GetValue(CheckColumnBindingPathProperty) as string;
        }

        public static void SetCheckColumnBindingPath(DependencyObject obj, string value)
        {
            obj.SetValue(CheckColumnBindingPathProperty, value);
        }

        public static Brush GetRowErrorBackground(DependencyObject obj)
        {
            return obj.GetValue(RowErrorBackgroundProperty) as Brush;
        }

        public static void SetRowErrorBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(RowErrorBackgroundProperty, value);
        }

        public static ICommand GetGridViewColumnHeaderClickCommand(DependencyObject obj)
        {
            return obj.GetValue(GridViewColumnHeaderClickCommandProperty) as ICommand;
        }

        public static void SetGridViewColumnHeaderClickCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(GridViewColumnHeaderClickCommandProperty, value);
        }

        /// <summary>
        /// Throws when attached to anything but a ListView, including when the value is cleared. A
        /// non-null command subscribes PreviewMouseLeftButtonUp, and null unsubscribes it.
        /// </summary>
        private static void OnGridViewColumnHeaderClickCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ListView view = obj as ListView;
            if (view == null)
                throw new ArgumentException("GridViewColumnHeaderClickCommand must be attached to a ListView whose View property is of type GridView");

            if (args.NewValue != null)
            {
                WeakEventManagerBase<PreviewMouseLeftButtonUpManager, UIElement>.AddListener(view, Instance);
            }
            else
            {
                WeakEventManagerBase<PreviewMouseLeftButtonUpManager, UIElement>.RemoveListener(view, Instance);
            }
        }

        /// <summary>
        /// Runs on every left button release inside the list, but acts only when the original
        /// source of the event is a column header itself. CanExecute is asked with null, while
        /// Execute gets the header's Content.
        /// </summary>
        private static void lv_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListView list = sender as ListView;
            // Cast to gridview 
            GridView gv = list.View as GridView;

            // Is the thing we pressed on a header
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header != null)
            {
                ICommand cmd = GetGridViewColumnHeaderClickCommand(list);
                if (cmd.CanExecute(null))
                {
                    cmd.Execute(header.Content);
                }
            }
        }

        /// <summary>
        /// Routes each weak event to its static handler by the manager type that raised it,
        /// returning true for the four handled managers and false for any other.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            bool result = false;
            if (managerType == typeof(SelectionChangedEventManager))
            {
                lb_SelectionChanged(sender, e as SelectionChangedEventArgs);
                result = true;
            }
            else if (managerType == typeof(PreviewMouseMoveManager))
            {
                view_MouseMove(sender, e as MouseEventArgs);
                result = true;
            }
            else if (managerType == typeof(MouseLeaveManager))
            {
                view_MouseLeave(sender, e as MouseEventArgs);
                result = true;
            }
            else if (managerType == typeof(PreviewMouseLeftButtonUpManager))
            {
                lv_PreviewMouseLeftButtonUp(sender, e as MouseButtonEventArgs);
                result = true;
            }
            return result;
        }
    }
}
