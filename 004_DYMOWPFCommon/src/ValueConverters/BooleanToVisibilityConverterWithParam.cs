#region Imports
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
#endregion

namespace DYMO.WPFCommon.ValueConverters
{
    /// <summary>
    /// A converter that converts a boolean to visibility, with an option to reverse the 
    /// Conversion using a second parameter
    /// </summary>
    public class BooleanToVisibilityConverterWithParam : IValueConverter
    {
        /// <summary>
        /// Converts a boolean to visibility
        /// </summary>
        /// <param name="value">Bind variable</param>
        /// <param name="targetType"></param>
        /// <param name="parameter">TRUE/FALSE</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility vis = Visibility.Collapsed;

            // A missing parameter means normal mode; the text is upper-cased so "false" and
            // "False" both invert.
            string strParam = (parameter == null) ? "TRUE" : parameter.ToString().ToUpper();

            bool boolBindVar = false;

            // A null value counts as false, so it is Collapsed normally and Visible when inverted;
            // a non-bool value throws.
            if (value != null)
            {
                boolBindVar = (bool)value;
            }

            // Only the word FALSE inverts; any other parameter text keeps the normal mapping.
            if (strParam == "FALSE")
            {
                vis = getVisibility(boolBindVar, false);
            }
            else
            {
                vis = getVisibility(boolBindVar, true);
            }

            return vis;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="value">Property value</param>
        /// <param name="targetType"></param>
        /// <param name="parameter">Additional parameter. Not used.</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// With param true, true gives Visible and false gives Collapsed; with param false the
        /// result is reversed. Collapsed is used instead of Hidden so the element takes no layout
        /// space.
        /// </summary>
        private Visibility getVisibility(bool value, bool param)
        {
            if (param == true)
            {
                if (value == true)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else
            {
                if (value == true)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }
    }
}
