/*
 * Computes a horizontal pixel position for a DataGrid column from the grid and a column index,
 * shifted left by the grid's horizontal scroll.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DYMO.WPFCommon.HelperClasses;
using System.Globalization;

namespace DYMO.WPFCommon.ValueConverters
{
	[ValueConversion(typeof(double), typeof(String))]
	public class DataGridColumnPositionConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var dataGrid = (DataGrid)values[0];
			var sViewer = VisualTreeHelpers.FindVisualChild<ScrollViewer>(dataGrid);
			int columnDisplayIndex = (int)values[1];
			double pos = 0;

			if (columnDisplayIndex >= 0)
			{
				var column = dataGrid.Columns[columnDisplayIndex];

				if (column != null)
				{
					// Uses the column's own width times its display index; e.g. width 80 at
					// display index 3 gives 240, and a scroll offset of 50 then yields 190.
					pos = column.ActualWidth * column.DisplayIndex;

					if (sViewer != null) { pos -= sViewer.HorizontalOffset; }

				}
			}
			
			return pos;
		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
