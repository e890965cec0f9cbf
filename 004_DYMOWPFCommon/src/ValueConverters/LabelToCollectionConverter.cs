/*
 * Wraps a single label in a one-item list so it can feed a collection binding, and reads the first
 * item back on the way back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using DYMO.CALROREX.Runtime;
using System.Windows.Data;

namespace DYMO.WPFCommon.ValueConverters
{
	public class LabelToCollectionConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			List<Label> cassetteCollection = new List<Label>();
			Label lbl = value as Label;
			// A null or non-Label value still adds one null entry, so the list always has exactly
			// one item.
			cassetteCollection.Add(lbl);

			return cassetteCollection;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var labels = value as IEnumerable<Label>;
			var label = labels.First();
			return label;
		}

		#endregion 
	}
}
