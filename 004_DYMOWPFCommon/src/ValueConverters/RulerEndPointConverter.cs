/*
 * Computes a ruler end point as the sum of two terms, width and location. Each term is converted
 * from device-independent units through DipHelper to centimetres or inches, divided by the scale
 * ratio and rounded before the two are added.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.ValueConverters
{
    [ValueConversion(typeof(double), typeof(Unit))]
    public class RulerEndPointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects five values in this order: width, Unit, scale ratio, page width, location.
            // Each is cast directly, so an unset binding throws.
            double width = (double)values[0];
            Unit unitType = (Unit)values[1];
            double scaleRatio = (double)values[2];
            double pageWidth = (double)values[3];
            double location = (double)values[4];

            double rulerPixels = 0.0;
            double locationPixels = 0.0;

            if (unitType == Unit.Cm)
            {
                // Each term is rounded before the sum, so 2.4 + 2.4 gives 4, not 5. Math.Round
                // rounds halves to even by default, so 2.5 becomes 2.
                rulerPixels = Math.Round(DipHelper.DipToCm(width) / scaleRatio);
                locationPixels = Math.Round(DipHelper.DipToCm(location) / scaleRatio);
            }
            else
            {
                // Any unit other than Cm takes the inch path.
                rulerPixels = Math.Round(DipHelper.DipToInch(width) / scaleRatio);
                locationPixels = Math.Round(DipHelper.DipToInch(location) / scaleRatio);
            }

            double endPoint = rulerPixels + locationPixels;

            return endPoint;
        }

        object[] IMultiValueConverter.ConvertBack(
            object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
