/*
 * Computes the vertical start offset of a ruler. For Ruler blocks it translates a Grid's origin
 * into a CanvasNavigationBar's coordinates and then shifts the Y value by a fixed amount chosen by
 * the zoom scale. For other block types, or when the block type is unset, the start sits 30 units
 * above the given height.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DYMO.Common;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.ValueConverters
{
    [ValueConversion(typeof(double), typeof(double))]
    public class _110ZoomVerticalRulerConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double height = (double)values[0];
            // The bar and the grid use as-casts, so they become null for other types. They are
            // used only on the Ruler path, where the grid must be present.
            CanvasNavigationBar cnv = values[1] as CanvasNavigationBar;
            Grid grd = values[2] as Grid;
            double scaleRatio = (double)values[3];

            double rulerHeight = 30;
            double start = 0;

            // An unset block type falls back to height - 30, the same as a block type other than
            // Ruler. Example: height 200 gives 170.
            if (values[4] != DependencyProperty.UnsetValue)
            {
                EBlockType type = (EBlockType)values[4];
                if (type == EBlockType.Ruler)
                {
                    Point startPoint =
                        grd.TranslatePoint(new Point(0, 0), cnv);

                    if (scaleRatio == 1)
                        start = startPoint.Y; //perfectly aligned
                    else
                    {
                        // The scale is matched by its invariant-culture string, so the decimal
                        // separator does not depend on the locale. Example: 0.5 becomes "0.5", and
                        // 15 is subtracted from Y. A scale that is not listed, such as 0.75,
                        // leaves start at 0.
                        switch (scaleRatio.ToString(CultureInfo.InvariantCulture))
                        {
                            case "0.1":
                                start = startPoint.Y - 30;
                                break;
                            case "0.25":
                                start = startPoint.Y - 25;
                                break;
                            case "0.5":
                                start = startPoint.Y - 15;
                                break;
                            // Scales above 1 add to Y, from 15 at scale 1.5 up to 90 at scale 4.
                            case "1.5":
                                start = startPoint.Y + 15;
                                break;
                            case "2":
                                start = startPoint.Y + 30;
                                break;
                            case "3":
                                start = startPoint.Y + 60;
                                break;
                            case "4":
                                start = startPoint.Y + 90;
                                break;
                        }
                    }
                }
                else
                    start = height - rulerHeight;
            }
            else
                start = height - rulerHeight;

            return start;
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
