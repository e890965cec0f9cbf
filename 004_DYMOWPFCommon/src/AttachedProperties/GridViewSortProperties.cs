using System.Windows;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.AttachedProperties
{
	/// <summary>
	/// The item property a GridView column sorts by.
	/// </summary>
	public static class GridViewSort
	{
		public static readonly DependencyProperty PropertyNameProperty =
			DependencyProperty.RegisterAttached("PropertyName", typeof(string), typeof(GridViewSort));

		public static string GetPropertyName(DependencyObject obj) { return (string)obj.GetValue(PropertyNameProperty); }

		public static void SetPropertyName(DependencyObject obj, string value) { obj.SetValue(PropertyNameProperty, value); }
	}

	/// <summary>
	/// The comparer a ListView sorts its items with.
	/// </summary>
	public static class GridViewSortEx
	{
		public static readonly DependencyProperty CustomComparerProperty =
			DependencyProperty.RegisterAttached("CustomComparer", typeof(IGridViewComparer), typeof(GridViewSortEx));

		public static IGridViewComparer GetCustomComparer(DependencyObject obj) { return (IGridViewComparer)obj.GetValue(CustomComparerProperty); }

		public static void SetCustomComparer(DependencyObject obj, IGridViewComparer value) { obj.SetValue(CustomComparerProperty, value); }
	}

	/// <summary>
	/// Marks the column header the list is sorted by.
	/// </summary>
	public static class ListViewProperties
	{
		public static readonly DependencyProperty IsSortingProperty =
			DependencyProperty.RegisterAttached("IsSorting", typeof(bool), typeof(ListViewProperties));

		public static bool GetIsSorting(DependencyObject obj) { return (bool)obj.GetValue(IsSortingProperty); }

		public static void SetIsSorting(DependencyObject obj, bool value) { obj.SetValue(IsSortingProperty, value); }
	}
}
