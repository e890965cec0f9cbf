/*
 * Shows a single-file open dialog filtered to image files and remembers the folder of the chosen
 * file in user settings, so the next dialog starts there.
 */
using System.IO;
using System.Windows;
using DYMO.CALROREX.Runtime;
using Microsoft.Win32;

namespace DYMO.CALROREX
{
	static class CalrorexDialogs
	{
		internal static Option<string> ShowOpenImageDialog(Window owner)
		{
			var dlg = new OpenFileDialog
				{
					CheckFileExists = true,
					Multiselect = false,
					Filter = Strings.ImageFilesFilter,
				};
			// With no remembered folder, the dialog starts in the user's Pictures folder.
			if (string.IsNullOrEmpty(Properties.Settings.Default.SelectImageLastUsedFolder))
				dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
			else
				dlg.InitialDirectory = Properties.Settings.Default.SelectImageLastUsedFolder;
			var showDialog = dlg.ShowDialog(owner);
			// ShowDialog returns a nullable bool; cancelling or closing the dialog gives None.
			if (!showDialog.Value)
				return Option.None<string>();
			var fileName = dlg.FileName;
			// Only the in-memory setting changes; this method does not call Save.
			Properties.Settings.Default.SelectImageLastUsedFolder = Path.GetDirectoryName(fileName);
			return Option.Some(fileName);
		}
	}
}
