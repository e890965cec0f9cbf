/*
 * Converts a boxed double into a Thickness with a fixed left of 100 and right of 50. The top is 7
 * per unit of the value (0 at exactly 1, negative below 1), minus 52, divided by the value, with
 * small corrections at 1.5, 2 and 4. ConvertBack drops the per-unit term and returns -52 divided
 * by the value.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DYMO.WPFCommon.ValueConverters
{
	public class CableWrabMargin : IValueConverter
	{
		#region Converter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double dValue = (double) value;
			double marginTop = (dValue == 1f)
				? 0
				: dValue * 7f;

			// Below 1 the term turns negative: 0.5 gives (0.5-1)*7 = -3.5, so the top becomes
			// (-3.5-52)/0.5 = -111.
			if (dValue < 1)
				marginTop = (dValue - 1f) * 7;

			double wrabBandWidth = marginTop - 52;
			double wrabBandWidthForOneLine = wrabBandWidth / dValue;
			// For 2 the steps give 14, then 14-52 = -38, then -38/2 = -19, and the correction
			// below makes the top -20.
			wrabBandWidthForOneLine = dValue == 1.5 ? wrabBandWidthForOneLine + -2 : wrabBandWidthForOneLine;
			wrabBandWidthForOneLine = dValue == 2 ? wrabBandWidthForOneLine + -1 : wrabBandWidthForOneLine;
			wrabBandWidthForOneLine = dValue == 4 ? wrabBandWidthForOneLine + 1 : wrabBandWidthForOneLine;
			
			Thickness wrabMargin = new Thickness(100, wrabBandWidthForOneLine, 50, 0);
			return wrabMargin;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double width = -52;
			double wrabBandWidthForOneLine = width / (double) value;
			Thickness wrabMargin = new Thickness(100, wrabBandWidthForOneLine, 50, 0);
			return wrabMargin;
		}

		#endregion
	}
}
