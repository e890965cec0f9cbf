/*
 * Returns true when the item behind a container is a CollectionViewGroup that holds the last entry
 * of the owning ItemsControl's Items.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;
using System.Linq;

namespace DYMO.WPFCommon.ValueConverters
{
	public class IsLastItemInContainerConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			DependencyObject container = (DependencyObject)value;
			ItemsControl itemsParent =
				ItemsControl.ItemsControlFromItemContainer(container);
			object itemContainer =
				itemsParent.ItemContainerGenerator.ItemFromContainer(container);
			object lastItem = itemsParent.Items[itemsParent.Items.Count - 1];

			var group = itemContainer as System.Windows.Data.CollectionViewGroup;
			// Items are matched by reference; e.g. with Items ending in c, a group containing c
			// gives true and any other group gives false.
			object testItem = group.Items.Where(o => o == lastItem).FirstOrDefault();

			if (testItem == null)
			{
				return false;
			}

			return true;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
