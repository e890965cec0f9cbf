/*
 * WPF converter that shows an element when the bound bool is true and collapses it, taking no
 * layout space, when false; converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace DYMO.CALROREX
{
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
