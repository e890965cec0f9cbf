/*
 * Picks a placeholder image for a label object by its runtime type, loading a PNG from this
 * assembly's resources.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using DYMO.CALROREX.Runtime;
using System.Windows;

namespace DYMO.WPFCommon.ValueConverters
{
	public class LabelObjectImageSourceConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			ImageSource res = null;
			LabelObject obj = value as LabelObject;

			// The type tests run in order and the first match wins; a null value, a
			// non-LabelObject or any other subclass falls through and yields null.
			if (obj is TextObject)
				res = new BitmapImage(new Uri("pack://application:,,,/DYMO.WPFCommon;component/Resources/Images/placeholder_textObject.png"));
			else if (obj is BarcodeObject)
				res = new BitmapImage(new Uri("pack://application:,,,/DYMO.WPFCommon;component/Resources/Images/placeholder_barcodeObject.png"));
			else if (obj is ShapeObject)
				res = new BitmapImage(new Uri("pack://application:,,,/DYMO.WPFCommon;component/Resources/Images/placeholder_shapeObject.png"));
			else if (obj is ImageObject)
				res = new BitmapImage(new Uri("pack://application:,,,/DYMO.WPFCommon;component/Resources/Images/placeholder_imageObject.png"));

			return res;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
