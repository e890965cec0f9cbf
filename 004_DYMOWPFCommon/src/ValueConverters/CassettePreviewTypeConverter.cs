/*
 * Maps a cassette's label layout type to the preview style a label preview control shows, for use
 * in one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.ValueConverters
{
	public class CassettePreviewTypeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			IDZConsumable dzCassette = (IDZConsumable)value;

			// A null cassette gets the Continuous preview, the same as a layout that matches none
			// of the tests below.
			if (dzCassette == null)
				return LabelPreviewType.Continuous;

			// The tests run in this order and the first match wins; the two heat-shrink flags are
			// OR-ed into one mask so either one selects HeatShrink.
			if (dzCassette.LabelLayoutType.ValueInCommon((ELabelLayoutType.HeatShrinkContinuous | ELabelLayoutType.HeatShrinkPreSized)))
				return LabelPreviewType.HeatShrink;
			else if (dzCassette.LabelLayoutType.ValueInCommon(ELabelLayoutType.SelfLam))
				return LabelPreviewType.SelfLam;
			else if (dzCassette.LabelLayoutType.ValueInCommon(ELabelLayoutType.DieCut))
				return LabelPreviewType.DieCut;
			else if (dzCassette.LabelLayoutType.ValueInCommon(ELabelLayoutType.RightToKnow))
				return LabelPreviewType.RTK;
			else
				return LabelPreviewType.Continuous;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
