/*
 * Maps a BarcodeError to Visibility, so an error indicator shows only while validation reports an
 * error.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DYMO.Common;

namespace DYMO.CALROREX
{
    public class BarcodeValidationErrorToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden keeps the element's layout space. Any value that is not a BarcodeError, null
            // included, also gives Hidden.
            if (value is BarcodeError)
            {
                if ((BarcodeError) value == BarcodeError.None)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
