/*
 * Turns a nesting level into a left margin of level times indent size; e.g. level 2 with the
 * default 19 gives 38.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace DYMO.WPFCommon.ValueConverters
{
	class LevelToIndentConverter : IValueConverter
	{
		const double _defaultIndentSize = 19.0;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A supplied parameter must be a boxed double; a string would fail this cast.
			double indentSize = parameter != null ? (double)parameter : _defaultIndentSize;
			return new Thickness((int)value * indentSize, 0, 0, 0);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
