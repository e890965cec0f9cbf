/*
 * WPF value converter that yields true for null, non-string or empty values, and converts false
 * back to "f" and true to null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DYMO.CALROREX.MergePrint
{
    public class CheckedToRowErrorConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return String.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value == false ? "f" : null;
        }

        #endregion
    }
}
