/*
 * Works out how much width a ListView's GridView leaves after its fixed-width columns, so a
 * binding can stretch a column to fill the rest. On any failure it returns NaN for a double
 * target, and otherwise the input unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
	public class GridViewFillWidthConverter : IValueConverter
    {
		public object Convert(object value, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
			object returnValue = null;
			try
			{
                ListView lv = value as ListView;
                GridView gridView = lv.View as GridView;

				double totalWidth = 0;
				foreach(GridViewColumn col in gridView.Columns)
				{
					// Auto-sized columns report NaN and are skipped. With ActualWidth 500 and
					// columns of 100, 150 and auto, the result is 250. It goes negative when the
					// columns are wider than the list.
					if(!double.IsNaN(col.Width))
					{
						totalWidth += col.Width;
					}
				}
				returnValue = lv.ActualWidth - totalWidth;
			}
			catch
			{
                returnValue = (type == typeof(double)) ? Double.NaN : value;
			}
			return returnValue;
        }

        public object ConvertBack(object o, Type type, object parameter,System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
