using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DYMO.WPFCommon.ValueConverters
{
	/// <summary>
	/// This value converter is used to determine whether an error template should be shown for a particular ROW or not.
	/// The error template is shown for all ROWS that are contained in the bound list of rows.
	/// It is necessary to check if the value of the list is Unset, because of initialization.
	/// </summary>
	[ValueConversion(typeof(Visibility), typeof(bool))]
	public class ValidationVisibilityConverter : IMultiValueConverter
	{
		/// <summary>
		/// This method returns visibility for ROW error border.
		/// </summary>
		/// <param name="values">DataGridRow, list of DataRows to mark and the owning DataGrid</param>
		/// <returns>Visibility</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			Visibility visibility = Visibility.Collapsed;

			// During initialization the bound list can still be Unset, and casting it would throw,
			// so the border stays collapsed.
			if (values[1] == DependencyProperty.UnsetValue)
				return visibility;

			DataGridRow currentRow = values[0] as DataGridRow;
			// A hard cast: a bound value of any other type throws here.
			List<DataRow> rowsList = (List<DataRow>)values[1];

			DataGrid grid = values[2] as DataGrid;


			if (rowsList != null)
			{
				if (rowsList.Count > 0)
				{
					if (currentRow != null)
					{
						// The grid must be bound to a DataView; the row index is looked up in its
						// underlying table, so this assumes view order matches table order.
						var dataView = (DataView)grid.ItemsSource;
						DataTable setOfPropertyNames = dataView.Table;
						// GetIndex returns -1 for a row not yet in the grid, which would make this
						// lookup fail.
						DataRow currentRowData = setOfPropertyNames.Rows[currentRow.GetIndex()];

						if (currentRowData != null)
						{
							// Only rows present in the bound list show the error border.
							if (rowsList.Contains(currentRowData))
								visibility = Visibility.Visible;
						}
					}
				}
			}
			return visibility;
		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter,
		CultureInfo culture)
		{
			throw new NotSupportedException();
		}

	}
}
