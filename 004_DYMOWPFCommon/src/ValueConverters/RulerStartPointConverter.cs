/*
 * Derives a ruler start index from a label offset, the ruler unit and a zero-point value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.ValueConverters
{
  /// <summary>
  /// Calculates ruler start pozition from label offset point
  /// </summary>
	[ValueConversion(typeof(double), typeof(Unit))]
  public class RulerStartPointConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      var labelOffSetPoint = (double)values[0];
      var rulerUnit = (Unit)values[1];
      var rulerZeroPoint = (double)values[2];

      var converter = rulerUnit == Unit.Cm ? (Func<double, double>)DipHelper.DipToCm : DipHelper.DipToInch;
      // The offset is converted with the cm or inch helper, divided by the zero point and rounded
      // with Math.Round's default round-half-to-even; e.g. a converted 2.6 over 0.5 gives 5.2,
      // rounded to 5.
      var startOffsetPoint = Math.Round(converter(labelOffSetPoint) / rulerZeroPoint);
      // Any nonzero result is lowered by one, so 5 becomes 4, while 0 stays 0.
      if (startOffsetPoint != 0) { startOffsetPoint--; }
      return startOffsetPoint;
    }

    object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter,
    CultureInfo culture)
    {
      return null;
    }
  }
}
