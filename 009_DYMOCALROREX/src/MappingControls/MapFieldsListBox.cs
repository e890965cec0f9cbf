/*
 * Lists the pairs of Record as their keys in Fields mode or as their values in Values mode. A
 * change to either property rebuilds ItemsSource through UpdateItemsSource, which then restores
 * the previously selected index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.MappingControls
{
    public class MapFieldsListBox : ListBox
    {
        public static DependencyProperty DisplayModeProperty = DependencyProperty.Register(
            "DisplayMode", typeof(DisplayMode), typeof(MapFieldsListBox),
            new FrameworkPropertyMetadata(DisplayMode.Fields, DisplayModeChanged));

        public static DependencyProperty RecordProperty = DependencyProperty.Register(
            "Record", typeof(IEnumerable<KeyValuePair<string, string>>), typeof(MapFieldsListBox),
            new FrameworkPropertyMetadata(null, RecordChanged));

        public DisplayMode DisplayMode
        {
            get { return (DisplayMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        static void DisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MapFieldsListBox)d).UpdateItemsSource();
        }

        void UpdateItemsSource()
        {
            int selectedIndex = SelectedIndex;

            if (Record != null)
            {
                // Select runs lazily, so items are read from Record as the list enumerates. For
                // [("Name","Ann")], Fields mode shows "Name" and Values mode shows "Ann".
                ItemsSource = Record.Select(kv => (DisplayMode == DisplayMode.Fields) ? kv.Key : kv.Value);
            }
            else
            {
                ItemsSource = null;
            }

            // Both modes list the pairs in the same order, so restoring the index keeps the same
            // pair selected after a mode switch.
            if (selectedIndex >= 0)
            {
                SelectedIndex = selectedIndex;
            }
        }

        static void RecordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MapFieldsListBox)d).UpdateItemsSource();
        }

        public IEnumerable<KeyValuePair<string, string>> Record
        {
            get { return (IEnumerable<KeyValuePair<string, string>>)GetValue(RecordProperty); }
            set { SetValue(RecordProperty, value); }
        }
    }
}
