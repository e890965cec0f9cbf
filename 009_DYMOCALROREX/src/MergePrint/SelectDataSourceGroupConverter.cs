using System;
using System.Globalization;
using System.Windows.Data;

namespace DYMO.CALROREX.MergePrint
{
	/// <summary>
	/// Groups the data source page's list: saved data sources, then new data files by type.
	/// </summary>
	class SelectDataSourceGroupConverter : IValueConverter
	{
		public static readonly SelectDataSourceGroupConverter Default = new SelectDataSourceGroupConverter();

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var item = value as SelectDataSourceListItem;
			return item != null && item.IsDataSource ? MergePrintLoc.RecentDataSourcesGroup : MergePrintLoc.NewDataFileGroup;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
