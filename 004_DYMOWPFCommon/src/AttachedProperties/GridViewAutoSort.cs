using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.WeakEvent.Managers;

namespace DYMO.WPFCommon.AttachedProperties
{
	/// <summary>
	/// Attached properties that sort a ListView's default collection view by one GridView column,
	/// optionally driven by header clicks. Events arrive through weak event managers with one
	/// shared listener instance.
	/// </summary>
	public class GridViewAutoSort : IWeakEventListener
	{
		private static GridViewAutoSort _instance;

		private static GridViewAutoSort Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GridViewAutoSort();
				}

				return _instance;
			}
		}


		private GridViewAutoSort() { }
		
		
		#region IWeakEventListener Members

		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			bool result = true;

			if (managerType == typeof(LoadedEventManager))
			{
				// Wired to Loaded, so this runs every time the list view loads, not just once.
				lv_Initialized(sender, e);
			}
			else if (managerType == typeof(ButtonBaseClickEventManager))
			{
				ColumnClicked(sender, (RoutedEventArgs)e);
			}

			return result;
		}

		#endregion

		/// <summary>
		/// Event handler that subscribes Column header events for every column of the passed listview.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void lv_Initialized(object sender, EventArgs e)
		{
			ListView lv = sender as ListView;
			
			// Applies the stored column and direction before any header is clicked.
			UpdateSort(lv);

			if (GetSortOnHeaderClick(lv))
			{
				// Header buttons exist only after the template is applied, which is why this runs
				// on Loaded. Every ButtonBase descendant gets the listener, and ColumnClicked
				// filters for column headers.
				foreach (ButtonBase gvch in sender.GetVisualChildCollection<ButtonBase>())
				{
					ButtonBaseClickEventManager.RemoveListener(gvch, Instance);
					ButtonBaseClickEventManager.AddListener(gvch, Instance);
				}
			}
		}

		/// <summary>
		/// Event handler that will fire when user clicks on the column header.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void ColumnClicked(object sender, RoutedEventArgs e)
		{
			// Clicks from other buttons inside the list are ignored, because their original source
			// is not a column header.
			GridViewColumnHeader clickedHeader = e.OriginalSource as GridViewColumnHeader;

			if (clickedHeader != null)
			{
				GridViewColumn gvc = clickedHeader.Column;
				// ActualIndex is a non-public GridViewColumn property read by reflection.
				// UpdateSort uses its value to index gridView.Columns.
				PropertyInfo pi = typeof(GridViewColumn).GetProperty("ActualIndex", BindingFlags.NonPublic | BindingFlags.Instance);
				int iColumnIndex = (int)pi.GetValue(gvc, null);
				
				ListView lv = ((DependencyObject)sender).FindVisualParent<ListView>();
				
				// Clicking the sorted column flips the direction, and another column starts
				// ascending. With column 2 ascending, clicking 2 gives descending, clicking 2
				// again gives ascending, and clicking 0 gives column 0 ascending.
				if (iColumnIndex == GetSortColumnIndex(lv))
				{
					if (GetSortDirection(lv) == ListSortDirection.Descending)
					{
						SetSortDirection(lv, ListSortDirection.Ascending);
					}
					else
					{
						SetSortDirection(lv, ListSortDirection.Descending);
					}
				}
				else
				{
					SetSortDirection(lv, ListSortDirection.Ascending);
				}

				// Changing the direction above may already have resorted by the previous column.
				// SortColumnIndex has no change callback, so the explicit UpdateSort below applies
				// the new column.
				SetSortColumnIndex(lv, iColumnIndex);

				UpdateSort(lv);
			}   
		}

		#region SortOnHeaderClick

		/// <summary>
		/// Dependency property which enables sorting when user clicks on the column header
		/// </summary>
		public static readonly DependencyProperty SortOnHeaderClickProperty =
			DependencyProperty.RegisterAttached("SortOnHeaderClick", typeof(bool), typeof(GridViewAutoSort), new PropertyMetadata(false));

		/// <summary>
		/// Gets the SortOnHeaderClickProperty
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetSortOnHeaderClick(DependencyObject obj)
		{
			return (bool)obj.GetValue(SortOnHeaderClickProperty);
		}

		/// <summary>
		/// Sets the SortOnHeaderClickProperty
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetSortOnHeaderClick(DependencyObject obj, bool value)
		{
			obj.SetValue(SortOnHeaderClickProperty, value);
		}

		#endregion SortOnHeaderClick

		#region Enabled

		/// <summary>
		/// Dependency property for enableing the automatic sorting
		/// </summary>
		public static readonly DependencyProperty EnabledProperty =
			DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(GridViewAutoSort),
				new PropertyMetadata(false, EnabledChanged));

		/// <summary>
		/// Event handler for the EnabledProperty.
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void EnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SetEnabled(d, (bool)e.NewValue);
		}
		
		/// <summary>
		/// Gets the automatic sorting value
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnabledProperty);
		}

		/// <summary>
		/// Sets the automatic sorting value
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(EnabledProperty, value);

			ListView view = obj as ListView;

			// Sorting and header hookup happen on the next Loaded, not immediately. False stops
			// further Loaded handling.
			if (value)
			{
				LoadedEventManager.RemoveListener(view, Instance);
				LoadedEventManager.AddListener(view, Instance);
			}
			else
			{
				LoadedEventManager.RemoveListener(view, Instance);
			}
		}
		#endregion Enabled

		/// <summary>
		/// gets the sort column index for the passes ListView
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static int GetSortColumnIndex(DependencyObject obj)
		{
			return (int)obj.GetValue(SortColumnIndexProperty);
		}

		/// <summary>
		/// Sets the sorting column to use on the passed listview
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetSortColumnIndex(DependencyObject obj, int value)
		{
			obj.SetValue(SortColumnIndexProperty, value);
		}

		/// <summary>
		/// Dependency property which indicates the sorting column to use when list is sorted
		/// </summary>
		public static readonly DependencyProperty SortColumnIndexProperty =
			DependencyProperty.RegisterAttached("SortColumnIndex", typeof(int), typeof(GridViewAutoSort), 
			new UIPropertyMetadata(0));

		/// <summary>
		/// Gets the use defined sorting handler for the passed ListView
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static GridDataComparer GetCustomSorter(DependencyObject obj)
		{
			return (GridDataComparer)obj.GetValue(CustomSorterProperty);
		}

		/// <summary>
		/// Sets the user defined sorting handler for the passed ListView
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetCustomSorter(DependencyObject obj, GridDataComparer value)
		{
			obj.SetValue(CustomSorterProperty, value);
		}

		/// <summary>
		/// Dependency property for setting the user defined sorting handler.
		/// </summary>
		public static readonly DependencyProperty CustomSorterProperty =
			DependencyProperty.RegisterAttached("CustomSorter", typeof(GridDataComparer), typeof(GridViewAutoSort), 
			new UIPropertyMetadata(null));


		/// <summary>
		/// Dependency property used to force resorting if user changes the value i.e. does not change the
		/// sorting criteria or sorting direction
		/// </summary>
		public static readonly DependencyProperty ForceResortProperty =
			DependencyProperty.RegisterAttached("ForceResort", typeof(int), typeof(GridViewAutoSort),
			new UIPropertyMetadata(0, ForceResortChanged));

		/// <summary>
		/// Event handler for <see cref="ForceResortProperty">ForceResortProperty</see>.
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void ForceResortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The number itself is never read. Any change, for example 3 to 4, resorts even when
			// the column and direction are unchanged.
			ListView listView = d as ListView;
			UpdateSort(listView);
		}

		/// <summary>
		/// Returns the current force resort value.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static int GetForceResort(DependencyObject obj)
		{
			return (int)obj.GetValue(ForceResortProperty);
		}

		/// <summary>
		/// Sets the force resort value.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetForceResort(DependencyObject obj, int value)
		{
			obj.SetValue(ForceResortProperty, value);
		}

		/// <summary>
		/// Defines the sorting diretion to use for the sorting operations.s
		/// </summary>
		public static readonly DependencyProperty SortDirectionProperty =
			DependencyProperty.RegisterAttached("SortDirection", typeof(ListSortDirection), typeof(GridViewAutoSort),
			new PropertyMetadata(ListSortDirection.Ascending, SortDirectionChanged));

		/// <summary>
		/// Returns the currently used sorting direction for the passed node.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static ListSortDirection GetSortDirection(DependencyObject obj)
		{
			return (ListSortDirection)obj.GetValue(SortDirectionProperty);
		}

		/// <summary>
		/// Sets the current sorting direction.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetSortDirection(DependencyObject obj, ListSortDirection value)
		{
			obj.SetValue(SortDirectionProperty, value);
		}

		/// <summary>
		/// Event handler for the SortDirection
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void SortDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ListView listView = d as ListView;

			// Every direction change resorts at once, using whichever column index is stored at
			// that moment.
			UpdateSort(listView);			
		}
		
		/// <summary>
		/// Used to sort the passed ListView.
		/// </summary>
		/// <param name="listView"></param>
		private static void UpdateSort(ListView listView)
		{
			//make sure the updating is enabled for the passed listView
			if (listView == null)
				return;

			if (listView.View == null)
				return;

			// This check also stops the ForceResort and SortDirection callbacks from sorting while
			// Enabled is false.
			if (GetEnabled(listView) == false)
				return;

			// The default view may be any collection view type; views that cannot sort are skipped.
			// A null ItemsSource gives a null view and returns below.
			ICollectionView view = CollectionViewSource.GetDefaultView(listView.ItemsSource);

			if (view == null)
				return;

			if (!view.CanSort)
				return;

			if (view.SortDescriptions == null)
				return;

			//get the sorting column index
			int iColIndex = GetSortColumnIndex(listView);

			GridView gridView = listView.View as GridView;
			// The index must lie within Columns. The header text is used as the property path, so
			// a header "Name" sorts items by their Name property.
			GridViewColumn column = gridView.Columns[iColIndex];
			string sSortMember = (string)column.Header;

			// Clearing first leaves a single sort key, so the new column and direction replace any
			// earlier sort.
			view.SortDescriptions.Clear();
			view.SortDescriptions.Add(new SortDescription(sSortMember, GetSortDirection(listView)));

			//get the custom sorter if any
			GridDataComparer comparer = GetCustomSorter(listView);

			ListCollectionView listCollectionView = view as ListCollectionView;

			if (comparer != null && listCollectionView != null)
			{
				// This must be read before CustomSort is set, because assigning CustomSort clears
				// SortDescriptions on a ListCollectionView. The comparer then holds the only copy
				// of the key and direction.
				comparer.SortDescription = view.SortDescriptions[0];
				comparer.ColumnIndex = iColIndex;

				listCollectionView.CustomSort = comparer;
			}

			// Refresh re-sorts even when the column, direction and comparer are all unchanged,
			// which ForceResort relies on.
			view.Refresh();
		}
	}
}
