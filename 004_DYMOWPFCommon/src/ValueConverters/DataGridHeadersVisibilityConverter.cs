/*
 * Converts a DataGridHeadersVisibility flags value to Visible when it contains every flag given by
 * the converter parameter, otherwise to Hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using DYMO.Common;

namespace DYMO.WPFCommon.ValueConverters
{
	public class DataGridHeadersVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			DataGridHeadersVisibility hv = (DataGridHeadersVisibility)value;
			DataGridHeadersVisibility t;
			if (parameter is DataGridHeadersVisibility)
			{
				t = (DataGridHeadersVisibility)parameter;
			}
			else if (parameter is string)
			{
				// Enum.Parse also accepts comma-separated names such as "Column, Row", combining
				// their flags.
				t = (DataGridHeadersVisibility)Enum.Parse(typeof(DataGridHeadersVisibility), (string)parameter);
			}
			else
			{
				throw new ArgumentException(
					string.Format("Argument must has {0} or {1} type", 
					typeof(DataGridHeadersVisibility), 
					typeof(string)), 
					Tools.GetMemberName(() => parameter));
			}

			// For example, a value of All with parameter Column gives Visible, while Row with
			// parameter Column gives Hidden.
			return (hv & t) == t ? Visibility.Visible : Visibility.Hidden;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Converting back is not supported, so only one-way bindings can use this converter.
			throw new NotImplementedException();
		}
	}
}
