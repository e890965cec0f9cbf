/*
 * Provides an attached DefaultSortColumnIndex for a ListView whose view is a GridView. When it is
 * set to a column index, that column is sorted ascending through the list's custom comparer, and
 * its header is shown as sorted. The sort is applied when the value changes on a loaded list, on
 * each Loaded, and whenever ItemsSource changes, because a new source gets its own default
 * collection view without the custom sort. A value of -1 or below turns the behaviour off and
 * removes the handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using DYMO.WPFCommon.HelperClasses;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Linq;
using DYMO.WPFCommon.AttachedProperties;

namespace DYMO.WPFCommon.Controls.FilterControl
{
    public static class FilterSelectorProperties
    {
        public static readonly DependencyProperty DefaultSortColumnIndexProperty =
            DependencyProperty.RegisterAttached("DefaultSortColumnIndex",
                                                typeof(int),
                                                typeof(FilterSelectorProperties),
                                                new FrameworkPropertyMetadata(-1, new PropertyChangedCallback(OnDefaultSortColumnChanged)));
        
        public static int GetDefaultSortColumnIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(DefaultSortColumnIndexProperty);
        }

        public static void SetDefaultSortColumnIndex(DependencyObject obj, int value)
        {
            obj.SetValue(DefaultSortColumnIndexProperty, value);
        }

        private static void OnDefaultSortColumnChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            //make sure this property is attached to a list view
            ListView lv = obj as ListView;
            // Throws ArgumentException for any element that is not a ListView, even when the value
            // is being reset to -1.
            if (lv == null)
            {
                throw new ArgumentException("DefaultSortColumn property can only be set on a list view");
            }

            //get a reference to the ItemsSource dependency property
            DependencyPropertyDescriptor itemsSourcePropDesc =
                DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty,
                                                          typeof(ListView));
                

            // The transition decides the hooks: -1 to 2 subscribes, 2 to 4 keeps the existing
            // subscriptions, and 3 to -1 unsubscribes. Handlers are added only when moving up from
            // -1 or below, so they are never doubled.
            int oldValue = (int)args.OldValue;
            int newValue = (int)args.NewValue;

            //if we are turning off then unhook
            if (newValue <= -1)
            {
                lv.Loaded -= new RoutedEventHandler(lv_Loaded);
                lv.Unloaded -= new RoutedEventHandler(lv_Unloaded);
                itemsSourcePropDesc.RemoveValueChanged(lv, ItemsSourceChanged);
            }
            //else if just being turned on then hook
            else if (oldValue <= -1)
            {
                lv.Loaded += new RoutedEventHandler(lv_Loaded);
                lv.Unloaded += new RoutedEventHandler(lv_Unloaded);
                itemsSourcePropDesc.AddValueChanged(lv, ItemsSourceChanged);
            }

            //we need to do the actual sleight-of-hand to make the sort already been applied
            if (lv.IsLoaded)
            {
                // A list that is not yet loaded gets the sort from lv_Loaded instead.
                ApplyDefaultSortColumnIndex(lv, newValue);
            }
        }

        static void lv_Loaded(object sender, RoutedEventArgs e)
        {
            ListView lv = (ListView)sender;
            DependencyPropertyDescriptor itemsSourcePropDesc =
                DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(ListView));
            // Removed before being added, so a list loaded again after unloading keeps a single
            // ItemsSource handler.
            itemsSourcePropDesc.RemoveValueChanged(lv, ItemsSourceChanged);
            itemsSourcePropDesc.AddValueChanged(lv, ItemsSourceChanged);
            ApplyDefaultSortColumnIndex(lv, GetDefaultSortColumnIndex(lv));
        }

        static void lv_Unloaded(object sender, RoutedEventArgs e)
        {
            ListView lv = (ListView)sender;
            // The handler is attached again by lv_Loaded the next time the list loads.
            DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(ListView))
                .RemoveValueChanged(lv, ItemsSourceChanged);
        }

        static void ItemsSourceChanged(object sender, EventArgs args)
        {
            ListView lv = (ListView)sender;
            ApplyDefaultSortColumnIndex(lv, GetDefaultSortColumnIndex(lv));
        }

        static void ApplyDefaultSortColumnIndex(ListView lv, int index)
        {
            //get all the column headers and their content
            List<GridViewColumnHeader> headers = VisualTreeHelpers.GetVisualChildCollection<GridViewColumnHeader>(lv);

            //if there are no headers then don't continue
            if (headers == null)
            {
                return;
            }

            //check for invalid index
            if (index < 0)
            {
                return;
            }

            // lv.View must be a GridView, and index must be a valid position in its Columns.
            GridView gv = (GridView)lv.View;
            GridViewColumn columnEditing = gv.Columns[index];
            // The column's sort property name comes from the GridViewSort attached value; without
            // one, nothing is sorted.
            string propName = GridViewSort.GetPropertyName(columnEditing);

            //find the target column based on the column specified in the attached property
            GridViewColumnHeader targetColumnHeader = 
                (from h in headers.Cast<GridViewColumnHeader>()
                 where h.Content != null && h.Content.ToString().Equals(columnEditing.Header)
                 select h).FirstOrDefault();

            // Sorting needs both a header whose content text equals the column's Header and a
            // property name; if either is missing, the list is left as it was.
            if (targetColumnHeader != null
                && !string.IsNullOrEmpty(propName))
            {
                //create a new comparer for the listview
                IGridViewComparer comparer = GridViewSortEx.GetCustomComparer(lv);
                comparer.PropertyName = propName;
                comparer.Direction = ListSortDirection.Ascending;

                // The header is flagged as sorting and the first ToggleButton inside it is
                // checked, so it looks as though a user had already clicked it.
                targetColumnHeader.SetValue(ListViewProperties.IsSortingProperty, true);

                //indicate that the header is currently checked
                ToggleButton tog = VisualTreeHelpers.FindVisualChild<ToggleButton>(targetColumnHeader);
                tog.IsChecked = true;

                //now try to set the sort on the collection for the listview
                ListCollectionView collectionView = CollectionViewSource.GetDefaultView(lv.ItemsSource) as ListCollectionView;
                if (collectionView == null)
                {
                    return;
                }

                // Applied last; if the source's default view is not a ListCollectionView, the
                // header state has already changed but no sort is set.
                collectionView.CustomSort = (System.Collections.IComparer)comparer;
            }
        }
    }
}
