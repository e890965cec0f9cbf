/*
 * Passes the first bound value through when it is a LabelEditFrame or a Grid, and returns null
 * otherwise. The third value serves as the UIElement that TranslatePoint translates into.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.ValueConverters
{
    [ValueConversion(typeof(double), typeof(FrameworkElement))]
    public class LabelBoundToElementConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[2] is cast before the type checks, so a value that is not a UIElement throws
            // even when the first value would otherwise be returned.
            UIElement rulerControl = (UIElement)values[2];
            if (values[0] is LabelEditFrame)
            {
                LabelEditFrame originator = (LabelEditFrame)values[0];
                originator.TranslatePoint(new Point(0, 0), rulerControl);

                return originator;
            }
            if (values[0] is Grid)
            {
                Grid grid = (Grid)values[0];
                grid.TranslatePoint(new Point(0, 0), rulerControl);

                return grid;
            }
            return null;
        }

        /// <summary>
        /// Returns null instead of source values.
        /// </summary>
        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
