/*
 * Converts a boxed double scale into a top-only Thickness of 138 minus 62*(1-scale)/scale, so 1
 * gives 138 and 0.5 gives 138-31/0.5 = 76; ConvertBack returns a top of 304 divided by the value.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DYMO.WPFCommon.ValueConverters
{
	public class SelfLamMarginConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double scale = (double) value;
			double maxTbMargin = 138;
			double free = 62*(1-scale);
			double tbMargin = maxTbMargin - free/scale;
			Thickness margin = new Thickness(0, tbMargin, 0, 0);
			return margin;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double scale = (double) value;
			double initialFree = 304;
			double margin = initialFree/scale;
			Thickness resultMargin = new Thickness(0, margin, 0, 0);
			return resultMargin;
		}

		#endregion
	}
}
