#region Imports
using System;
using System.Globalization;
using System.Windows.Data;
using DYMO.Common;
#endregion
namespace DYMO.WPFCommon.ValueConverters
{
    /// <summary>
    /// Convert MeasureUnits to a boolean (IsEnglish)
    /// </summary>
    [ValueConversion(typeof(bool), typeof(MeasureUnits))]
    public class IsEnglishBasedConverter : IValueConverter
    {
        /// <summary>
        /// Convert measure unit to bool
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing the string form accepts both enum values and names, so "English" and
            // MeasureUnits.English both work; a null value throws.
            MeasureUnits measureUnits = (MeasureUnits)Enum.Parse(typeof(MeasureUnits), value.ToString());
            return measureUnits.Equals(MeasureUnits.English);
        }
        /// <summary>
        /// Convert bool to measure unit
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // False maps to Metric, so this assumes only two units exist.
            bool isEnglish = (bool)value;
            if(isEnglish)
                return MeasureUnits.English;
            else
                return MeasureUnits.Metric;
        }
    }
}
