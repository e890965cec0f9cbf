/*
 * Lets the user pick one data file in a WPF open-file dialog whose filter lists every configured
 * file type. GetDataSourceFile starts in the given folder, or the desktop when none is given, and
 * builds its filter through GetOpenDialogFilterForAllSupportedDataFormats. Each file type becomes
 * a "Name (patterns)|patterns" pair, and a combined entry for all extensions is put in front.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Windows;
using DYMO.Common;
using DYMO.WPFCommon.Resources.LocalizationResources;
using Microsoft.Win32;

namespace DYMO.WPFCommon.DataSourceClasses
{
	public class DataSourceUtilities
	{
		public static bool? GetDataSourceFile(string initialFolder, out string fileNameFullPath)
		{
			fileNameFullPath = "";
			bool? dialogResult;
			var ofd = new OpenFileDialog();

			if (String.IsNullOrEmpty(initialFolder))
				initialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

			ofd.InitialDirectory = initialFolder;
			ofd.Multiselect = false;
			ofd.CheckFileExists = true;
			ofd.CheckPathExists = true;
			ofd.RestoreDirectory = true;
			ofd.DereferenceLinks = true;

			ofd.Filter = GetOpenDialogFilterForAllSupportedDataFormats();

			dialogResult = ofd.ShowDialog();

			// The path is set only when the user confirms the dialog; on cancel it stays empty.
			if (dialogResult.Value)
			{
				fileNameFullPath = ofd.FileName;
			}

			return dialogResult;
		}

		public static string GetOpenDialogFilterForAllSupportedDataFormats()
		{
			StringBuilder sbFilter = new StringBuilder();
			StringBuilder sbAllFilter = new StringBuilder();

			foreach (OleDbFileTypeInfo fileType in DYMO_OleDbSettings.Default.AvailableFileTypes)
			{
				StringBuilder sbFilterForFileType = new StringBuilder();
				foreach (string ext in fileType.Extensions)
				{
					sbFilterForFileType.AppendFormat("*.{0};", ext);
					sbAllFilter.AppendFormat("*.{0};", ext);
				}

				// Drops the trailing semicolon, so extensions csv and txt give "*.csv;*.txt".
				if (sbFilterForFileType.Length > 0)
					sbFilterForFileType.Remove(sbFilterForFileType.Length - 1, 1);

				// Continuing that example, a type named Text adds "Text
				// (*.csv;*.txt)|*.csv;*.txt|".
				sbFilter.Append(String.Format("{0} ({1})|{1}|", fileType.Name, sbFilterForFileType));
			}

			if (sbAllFilter.Length > 0)
			{
				sbAllFilter.Remove(sbAllFilter.Length - 1, 1);
				// Inserted first, so the combined entry is the one the dialog selects by default.
				sbFilter.Insert(0, String.Format(DataSourceLoc.AllDataFilesFilter, sbAllFilter));
			}

			// Removes the last pipe, which would otherwise leave an empty filter entry.
			if (sbFilter.Length > 0)
				sbFilter.Remove(sbFilter.Length - 1, 1);

			return sbFilter.ToString();
		}


	}
}
