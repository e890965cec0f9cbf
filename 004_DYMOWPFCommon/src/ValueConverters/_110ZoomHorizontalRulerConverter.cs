/*
 * Works out a horizontal ruler length from a width and a zoom scale. When the block type is Ruler
 * it switches to lengths that depend on the zoom.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using DYMO.Common;

namespace DYMO.WPFCommon.ValueConverters
{
    [ValueConversion(typeof(double), typeof(double))]
    public class _110ZoomHorizontalRulerConverter : IMultiValueConverter
    {
        private const double rulerWidth = 22;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double width = (double)values[0];
            double scaleRatio = (double)values[1];

            // The default subtracts the ruler strip scaled by the zoom. Example: width 500 at
            // scale 2 gives 500 - 44 = 456.
            double ret = width - (rulerWidth * scaleRatio);

            if (values[2] != DependencyProperty.UnsetValue && values[3] != DependencyProperty.UnsetValue)
            {
                double panningPointer = (double)values[2];
                EBlockType type = (EBlockType)values[3];

                if (type == EBlockType.Ruler)
                {
                    // For Ruler blocks the panning offset is taken off the width, but that reduced
                    // width is returned only when no zoom case below matches.
                    width -= panningPointer;

                    ret = 10;
                    // Scales above 1 give 135 per unit of scale, so scale 2 gives 15 * 18 = 270.
                    // Exactly 0.5 gives 70 and exactly 0.25 gives 35. Any other scale, including
                    // 1, returns the panned width.
                    if (scaleRatio > 1) //for anything over 100%
                        ret = 15 * (scaleRatio * 9); //create a multiplier 
                    else if (scaleRatio == .50) //50%
                        ret = 70;
                    else if (scaleRatio == .25) //25%
                        ret = 35;
                    else
                        ret = width;
                }
            }

            return ret;
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
