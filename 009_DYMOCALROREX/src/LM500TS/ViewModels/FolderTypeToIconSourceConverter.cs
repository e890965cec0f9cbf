/*
 * Maps a folder item type to the pack URI string of its icon, for one-way WPF bindings. The bound
 * value is turned to text and parsed as a TsFolderItemType name, so either the enum value or its
 * name as a string works.
 */
using System;
using System.Windows.Data;
using DYMO.CALROREX.LM500TS.Models;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
	public class FolderTypeToIconSourceConverter : IValueConverter
	{
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value, or text that names no member, throws here and is not caught.
            TsFolderItemType iconType = (TsFolderItemType)(Enum.Parse(typeof(TsFolderItemType), value.ToString()));
			switch(iconType)
			{
                case TsFolderItemType.TsLabel:
                    return "/DYMO.CALROREX;component/Resources/ButtonImages/label_icon.png";
                case TsFolderItemType.TsFolder:
                    return "/DYMO.CALROREX;component/Resources/ButtonImages/folder_icon.png";
                case TsFolderItemType.TsFolderDownloads:
                    return "/DYMO.CALROREX;component/Resources/FolderDownloads.png";
                case TsFolderItemType.TsFolderPrintedLabels:
                    return "/DYMO.CALROREX;component/Resources/FolderPrintedLabels.png";
                case TsFolderItemType.TsFolderSavedLabels:
                    return "/DYMO.CALROREX;component/Resources/FolderSavedLabels.png";
			}
			// Any other item type gets no icon.
			return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
	}
}
