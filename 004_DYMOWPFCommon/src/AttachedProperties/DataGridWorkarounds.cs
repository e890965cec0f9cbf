/*
 * Numbers DataGrid row headers through an attached bool property. Turning it on registers one
 * shared listener with a weak row-loading event manager for that grid. For each loading row, a
 * one-time Loaded handler is hooked, and it writes "L" plus the item's position into the row
 * header. Turning it off removes the listener.
 */
using DYMO.WPFCommon.Helpers;
using DYMO.WPFCommon.WeakEvent;
using DYMO.WPFCommon.WeakEventManagers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class DataGridWorkarounds : IWeakEventListener
    {
        #region Properties

        /// <summary>
        /// The default is false; each change of value runs OnFixLineNumberDefectChanged.
        /// </summary>
        public static readonly DependencyProperty FixLineNumberDefectProperty =
            DependencyProperty.RegisterAttached("FixLineNumberDefect", typeof(bool), typeof(DataGridWorkarounds),
                new PropertyMetadata(false, OnFixLineNumberDefectChanged));

        #endregion Properties

        #region Methods


        private static DataGridWorkarounds _instance;
        /// <summary>
        /// Creates the single listener on first use, so every grid adds and removes the same
        /// object.
        /// </summary>
        private static DataGridWorkarounds Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataGridWorkarounds();
                }
                return _instance;
            }
        }
        private DataGridWorkarounds()
        {
        }

        #region IWeakEventListener Members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            bool ret = true;

            // Only row-loading notifications are handled; other manager types still return true.
            if (managerType == typeof(DataGridRowLoadingManager))
            {
                dg_LoadingRow(sender, e as DataGridRowEventArgs);
                ret = true;
            }

            return ret;
        }

        #endregion IWeakEventListener Members

        private static void OnFixLineNumberDefectChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DataGrid dataGrid = d as DataGrid;

            // Any non-DataGrid target throws as soon as the value changes, including back to
            // false.
            if (dataGrid == null)
            {
                throw new Exception("FixLineNumberDepect property can only be attached to a DataGrid");
            }

            if ((bool)args.NewValue)
            {
                WeakEventManagerBase<DataGridRowLoadingManager, DataGrid>.AddListener(dataGrid, Instance);
            }
            else
            {
                WeakEventManagerBase<DataGridRowLoadingManager, DataGrid>.RemoveListener(dataGrid, Instance);
            }
        }

        public static void SetFixLineNumberDefect(DependencyObject obj, bool value)
        {
            obj.SetValue(FixLineNumberDefectProperty, value);
        }

        public static bool GetFixLineNumberDefect(DependencyObject obj)
        {
            return (bool)obj.GetValue(FixLineNumberDefectProperty);
        }

        private static void dg_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Numbering waits until Loaded, where the header is looked up among the row's visual
            // children.
            e.Row.Loaded += Row_Loaded;
        }

        private static void Row_Loaded(object sender, RoutedEventArgs e)
        {
            DataGridRow row = e.OriginalSource as DataGridRow;
            // Unhooking at once makes each subscription fire only once, so a row loading again
            // does not stack handlers.
            row.Loaded -= Row_Loaded;
            DataGrid dataGrid = DataGridHelper.GetDataGridFromChild(row);

            DataGridRowHeader rowHeader = DataGridHelper.FindVisualChild<DataGridRowHeader>(row);
            // This is the zero-based position of the bound item in Items: the third item gives 2,
            // so the header shows "L2".
            int index = dataGrid.Items.IndexOf(row.Item);

            rowHeader.Content = "L" + index;
        }

        #endregion Methods

    }
}
