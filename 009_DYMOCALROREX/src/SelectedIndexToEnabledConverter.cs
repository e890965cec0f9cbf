/*
 * Turns a selected index into an enabled flag: -1, meaning no selection, gives false and any other
 * index true; converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DYMO.CALROREX
{
	public class SelectedIndexToEnabledConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (int)value != -1;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
