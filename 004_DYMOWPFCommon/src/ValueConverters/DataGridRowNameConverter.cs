/*
 * Builds a row header text from a localized prefix and the row's 1-based position in its owning
 * DataGrid.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.ValueConverters
{
	public class DataGridRowNameConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string header = string.Empty;
			DataGridRow dgRow = (DataGridRow)value;

			if (dgRow != null)
			{
				var owner = VisualTreeHelpers.FindVisualParent<DataGrid>(dgRow);
				// IndexOf is zero-based, so the first item gives the prefix plus "1"; an item not
				// found in Items gives -1 and thus "0".
				var rowIndex = owner.Items.IndexOf(dgRow.Item);
				header = LocalizationResources.DatagridControl.RhinoDataGridPatchPanelRowHeader + (rowIndex + 1).ToString();
				// The item may be a DataRowView; any other item makes rowData null and tmp null.
				var rowData = dgRow.Item as System.Data.DataRowView;
				var tmp = rowData?.Row.ItemArray[0].ToString();
			}

			// A null row yields an empty header.
			return header;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return string.Empty;
		}
	}
}
