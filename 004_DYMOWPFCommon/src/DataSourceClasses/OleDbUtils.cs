/*
 * Extension methods and static helpers on DYMO_OleDbSettings. They build dialog filters,
 * connection strings and table lists from a file path, and read a connection string back into a
 * file path or a header flag. Each extension here matches an instance method of the same signature
 * on the settings class, so a call written as settings.Method(...) binds to the instance method.
 * These versions run only when called through OleDbUtils directly, as GetTableNames does with
 * GetConnectionString.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System.Data.OleDb;

namespace DYMO.WPFCommon.DataSourceClasses
{
	public static class OleDbUtils
	{
		private const string ExtendedPropertiesKey = "Extended Properties";

        public static string GetOleDbProviderName()
        {
            return "System.Data.OleDb";
        }

		#region available settings wrappers
		public static string GetOpenFileDialogFilter(this DYMO_OleDbSettings settings)
		{
			StringBuilder result = new StringBuilder();
			// Uses the same format as the settings' own filter: one "Name (*.a;*.b)|*.a;*.b" pair
			// per available type, with trailing separators trimmed.
			foreach (OleDbFileTypeInfo fileTypeInfo in settings.AvailableFileTypes)
			{
				StringBuilder extensions = new StringBuilder();
				fileTypeInfo.Extensions.FoldAcc((ext, acc) => acc.AppendFormat("*.{0};", ext), extensions);
				if (extensions.Length > 0)
				{
					extensions.Remove(extensions.Length - 1, 1);
					result.AppendFormat("{0} ({1})|{1}|", fileTypeInfo.Name, extensions);
				}
			}

			if (result.Length > 0)
				result.Remove(result.Length - 1, 1);
			return result.ToString();
		}
		#endregion

		public static OleDbFileTypeInfo GetFileType(this DYMO_OleDbSettings settings, string filePath)
		{
			string fileExt = FileExtensionToOleDbExtension(Path.GetExtension(filePath));
			return settings.GetFileTypeByExtension(fileExt);
		}

		/// <summary>
		/// Gets file name from connection string
		/// </summary>
		/// <param name="connectionString">OleDb connection string</param>
		/// <param name="tableName">Expected file table name wich is File.Ext for One table per file data sorces</param>
		/// <returns></returns>
		public static string GetFileNameFromConnectionString(string connectionString, string tableName)
		{
			// An explicit FileName wins, then a DataSource that is an existing file. For a folder
			// data source, the table name is tried with '#' read as '.', then with ".dbf"
			// appended. So folder C:\d and table data#csv give C:\d\data.csv if that file exists;
			// otherwise the result is an empty string. tableName must not be null when the data
			// source is a folder.
			OleDbConnectionStringBuilder oleDbConnectionStringBuilder = new OleDbConnectionStringBuilder(connectionString);
			if (!string.IsNullOrEmpty(oleDbConnectionStringBuilder.FileName))
				return oleDbConnectionStringBuilder.FileName;
			if (File.Exists(oleDbConnectionStringBuilder.DataSource))
				return oleDbConnectionStringBuilder.DataSource;
			if(Directory.Exists(oleDbConnectionStringBuilder.DataSource))
			{
				string replacedSheet = tableName.Replace('#', '.');
				string resultPath = Path.Combine(oleDbConnectionStringBuilder.DataSource, replacedSheet);
				if(File.Exists(resultPath))
				{
					return resultPath;
				}

				resultPath = Path.Combine(oleDbConnectionStringBuilder.DataSource, tableName + ".dbf");
				if (File.Exists(resultPath))
				{
					return resultPath;
				}
			}
			return string.Empty;
		}

		public static string GetConnectionString(this DYMO_OleDbSettings settings, string filePath, bool hasHeaderLine)
		{
			var result = new OleDbConnectionStringBuilder();
			string fileExt = FileExtensionToOleDbExtension(Path.GetExtension(filePath));
			OleDbFileTypeInfo fileTypeInfo = settings.GetFileTypeByExtension(fileExt);
			if (fileTypeInfo == null)
			{
				Trace.TraceWarning("OleDbUtils.GetConnectionString: '{0}': extension '{1}' is not supported", filePath, fileExt);
				return string.Empty;
			}
			// Provider-independent types get the file name alone. Others get the provider, the
			// data source (the folder for one-table-per-file types) and Extended Properties, taken
			// from the exact extension or else the empty-key default, plus HDR when headers are
			// supported.
			if (fileTypeInfo.FileType.IsProviderIndependent)
			{
				result.FileName = filePath;
			}
			else
			{
				result.Provider = fileTypeInfo.Provider.Name;
				if (fileTypeInfo.FileType.IsOneTablePerFile)
				{
					result.DataSource = Path.GetDirectoryName(filePath);
				}
				else
				{
					result.DataSource = filePath;
				}

				OleDbProviderFileType oleDbProviderFileType = fileTypeInfo.Provider.GetFileTypeById(fileTypeInfo.Id);
				ImmutableDictionary<string, string> extendedProperties =
					oleDbProviderFileType.ExtendedPropertiesPerExtension;
				if (extendedProperties != null)
				{
					string extendedPropertyValue = "";
					if (extendedProperties.ContainsKey(fileExt))
					{
						extendedPropertyValue = extendedProperties[fileExt];
					}
					else if (extendedProperties.ContainsKey(string.Empty))
					{
						extendedPropertyValue = extendedProperties[string.Empty];
					}
					else
					{
						Trace.TraceWarning("OleDbUtils.GetConnectionString: unable to get extended properties for extension'{0}'",
							fileExt);
					}
					if (oleDbProviderFileType.IsHeaderSupported)
					{
						if (hasHeaderLine)
						{
							extendedPropertyValue += ";HDR=Yes";
						}
						else
						{
							extendedPropertyValue += ";HDR=No";
						}
					}
					result[ExtendedPropertiesKey] = extendedPropertyValue;
				}
			}
			return result.ToString();
		}

		public static string GetConnectionString(this DYMO_OleDbSettings settings, string filePath)
		{
			return GetConnectionString(settings, filePath, false);
		}
		
		/// <summary>
		/// Checks if file format is supported 
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="extension"></param>
		/// <returns></returns>
		public static bool IsHeaderLineSupported(this DYMO_OleDbSettings settings, string extension)
		{
			// Accepts the extension with or without a dot, in any case; unknown and
			// provider-independent types report false.
			extension = FileExtensionToOleDbExtension(extension);
			OleDbFileTypeInfo fileTypeInfo = settings.GetFileTypeByExtension(extension);
			if (fileTypeInfo == null)
			{
				return false;
			}
			if (fileTypeInfo.FileType.IsProviderIndependent)
			{
				return false;
			}
			OleDbProviderFileType oleDbProviderFileType = fileTypeInfo.Provider.GetFileTypeById(fileTypeInfo.Id);
			return oleDbProviderFileType.IsHeaderSupported;
		}

		/// <summary>
		/// Checks if a connection string is a header connection string
		/// </summary>
		/// <param name="connectionString">Connection string to be checked</param>
		/// <returns></returns>
		public static bool HasHeaderLine(string connectionString)
		{
			// Finds HDR= in the Extended Properties value and checks that the text after it starts
			// with YES in any case, so "X;HDR=Yes" gives true and "X;HDR=No" gives false. The
			// search for HDR= itself is case-sensitive, so hdr=yes gives false. A missing Extended
			// Properties keyword also gives false.
			OleDbConnectionStringBuilder oleDbConnectionStringBuilder = new OleDbConnectionStringBuilder(connectionString);

			if (!oleDbConnectionStringBuilder.ContainsKey(ExtendedPropertiesKey))
				return false;

			string hdrString = oleDbConnectionStringBuilder[ExtendedPropertiesKey].ToString();

			int startOfTokenIndex = hdrString.IndexOf("HDR=");
			if (startOfTokenIndex < 0)
				return false;

			return hdrString.Substring(startOfTokenIndex + "HDR=".Length).ToUpper().IndexOf("YES") == 0;
		}

		public static string FileExtensionToOleDbExtension(string extension)
		{
			// Null or empty input comes back unchanged; ".CSV" gives "csv".
			if (string.IsNullOrEmpty(extension))
				return extension;
			extension = extension.ToLower();
			if (extension[0] == '.')
				return extension.Substring(1);
			return extension;
		}

		public static List<string> GetTableNames(this DYMO_OleDbSettings settings, string filePath)
		{
			List<string> tableNames = new List<string>();
			string fileExt = FileExtensionToOleDbExtension(Path.GetExtension(filePath));
			OleDbFileTypeInfo fileTypeInfo = settings.GetFileTypeByExtension(fileExt);
			// Reaches the extension GetConnectionString through the static call, always with no
			// header line.
			using (OleDbConnection connection = new OleDbConnection(GetConnectionString(settings, filePath, false)))
			{
				connection.Open();

				System.Data.DataTable dbSchema = connection.GetSchema("Tables");
				foreach (System.Data.DataRow row in dbSchema.Rows)
				{
					string tableType = row["TABLE_TYPE"].ToString();
					if (tableType == "TABLE" || tableType == "VIEW")
					{
						tableNames.Add(row["TABLE_NAME"].ToString());
					}
				}
			}
			if (fileTypeInfo.FileType.IsOneTablePerFile)
			{
				string fileName = Path.GetFileName(filePath);
				string tableName = string.Empty;

				// Every table is checked, and the longest name whose '#'-to-'.' form starts the
				// file name wins. For data2.csv with tables data and data2, data2 is kept. The
				// list then holds that single name, or is empty with a warning.
				foreach (string table in tableNames)
				{
					string checkedTable = table.Replace("#", @".");
					if (fileName.IndexOf(checkedTable) == 0 && checkedTable.Length > tableName.Length)
					{
						tableName = table;
					}
				}

				tableNames.Clear();
				if (!string.IsNullOrEmpty(tableName))
				{
					tableNames.Add(tableName);
				}
				else
				{
					Trace.TraceWarning("OleDbUtils.GetTableNames: unable to get table name for file name '{0}'", filePath);
				}
			}
			return tableNames;
		}

	}
}
