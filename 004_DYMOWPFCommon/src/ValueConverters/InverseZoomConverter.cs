using System;
using System.Globalization;
using System.Windows.Data;

namespace DYMO.WPFCommon.ValueConverters
{
    /// <summary>
    /// Turns a zoom factor into its inverse, so an element keeps its size on a zoomed canvas.
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class InverseZoomConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 1.0 / (double)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 1.0 / (double)value;
        }
    }
}
