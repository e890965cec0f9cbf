#region Imports
using System;
using System.Globalization;
using System.Windows.Data;
using DYMO.Common;
#endregion
namespace DYMO.WPFCommon.ValueConverters
{
    /// <summary>
    /// Converts boolean (IsMatric) to equivalent MeasureUnits enum
    /// </summary>
    [ValueConversion(typeof(bool), typeof(MeasureUnits))]
    public class IsMatricBasedConverter : IValueConverter
    {
        /// <summary>
        /// Convert measure unit to bool
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same parsing as IsEnglishBasedConverter; true only for Metric.
            MeasureUnits measureUnits = (MeasureUnits)Enum.Parse(typeof(MeasureUnits), value.ToString());
            return measureUnits.Equals(MeasureUnits.Metric);
        }
        /// <summary>
        /// Convert bool to measure unit
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // False maps to English, the mirror of IsEnglishBasedConverter.
            bool isMetric = (bool)value;
            if(isMetric)
                return MeasureUnits.Metric;
            else
                return MeasureUnits.English;
        }
    }
}
