/*
 * Chooses between a floating and an inline add button: returns the floating button's visibility
 * and sets the inline button's Visibility to the opposite state.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace DYMO.WPFCommon.ValueConverters
{
	[ValueConversion(typeof(Visibility), typeof(double))]
	public class HVAddButtonMultiConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			Button AddButton = (Button)values[0];
			ScrollBar verticalScrollBar = (ScrollBar)values[1];
			Visibility addButtonFloatable = (Visibility)values[2];

			if (addButtonFloatable == Visibility.Visible)
			{
				AddButton.Visibility = Visibility.Hidden;
				return Visibility.Visible;
			}

			// Both top-left corners are measured in main-window coordinates so their Y values
			// compare directly.
			var verticalScrollPosition = verticalScrollBar.TransformToAncestor(Application.Current.MainWindow).Transform(new Point(0, 0));
			var addButtonPosition = AddButton.TransformToAncestor(Application.Current.MainWindow).Transform(new Point(0, 0));


			// The inline button is swapped out once its top comes within 20 units of the scroll
			// bar's top; e.g. scroll bar at 100 and button at 90 gives 80 < 90, so the floating
			// button shows.
			if (verticalScrollPosition.Y - 20 < addButtonPosition.Y)
			{
				AddButton.Visibility = Visibility.Hidden;
				return Visibility.Visible;
			}
			else
			{
				AddButton.Visibility = Visibility.Visible;
				return Visibility.Collapsed;
			}


		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter,
			CultureInfo culture)
		{
			return null;
		}
	}
}
