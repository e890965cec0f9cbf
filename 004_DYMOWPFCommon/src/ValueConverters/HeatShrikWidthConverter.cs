/*
 * Picks a display width from an element's own width, the zoom level, a tape flag and the paper
 * orientation. At a zoom of exactly 1 in Landscape it substitutes fixed widths; in every other
 * case it returns the incoming width.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DYMO.Common;

namespace DYMO.WPFCommon.ValueConverters
{
    [ValueConversion(typeof(double), typeof(double))]
    public class HeatShrikWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var width = (double)values[0];
            var zoomLevel = (double)values[1];

            // When the flag binding or the orientation binding is unset, the width is returned as
            // it is. values[0] and values[1] are cast before this check, so they must already be
            // doubles.
            if (values[2] == DependencyProperty.UnsetValue
                || values[3] == DependencyProperty.UnsetValue)
            {
                return width;
            }

            var isTape = (bool)values[2];
            var rotate = (PaperOrientation)values[3];

            var tapeWidth = 350.0;
            var garmentWidth = 300.8666;

            // Tape returns 350 here; the following check gives 300.8666 for the non-tape case
            // under the same zoom and orientation.
            if (zoomLevel == 1 && rotate == PaperOrientation.Landscape)
            {
                if (isTape)
                {
                    return tapeWidth;
                }
            }

            if (zoomLevel == 1 && rotate == PaperOrientation.Landscape && !isTape)
            {
                return garmentWidth;
            }
          
            return width;
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
           return null;
        }
    }
}
