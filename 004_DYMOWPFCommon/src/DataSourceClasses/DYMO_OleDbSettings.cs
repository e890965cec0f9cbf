/*
 * Loads OleDb data-source settings from XML and works out which file types can be opened. The XML
 * holds a list of providers, each with the file types it handles, plus a list of file types. Each
 * constructor loads providers and file types, lists the installed OleDb providers through
 * OleDbEnumerator, and only then computes AvailableFileTypes, which every later lookup reads. For
 * a file path, the lookups turn the extension into a lower-case key without a dot and find the
 * matching available type. From that type they build an open-file dialog filter, a connection
 * string with extended properties and a header flag, or the list of tables in the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Xml;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System.Data.OleDb;
using System.Text;
using XmlRetriever = DYMO.Common.XmlRetriever;

namespace DYMO.WPFCommon.DataSourceClasses
{
	public class DYMO_OleDbSettings
	{
		/// <summary>
		/// Keyword under which the per-extension provider properties, plus any HDR flag, go into
		/// the connection string.
		/// </summary>
		private const string ExtendedPropertiesKey = "Extended Properties";

		#region Properties

		private readonly IEnumerable<OleDbProvider> _providers;
		private readonly IEnumerable<OleDbFileType> _fileTypes;
		private readonly IEnumerable<string> _installedProviders;
		/// <summary>
		/// Computed once by each constructor into a new list, so later changes to the passed
		/// collections do not alter it.
		/// </summary>
		private readonly IEnumerable<OleDbFileTypeInfo> _availableFileTypes;

		public IEnumerable<OleDbProvider> Providers { get { return _providers; } }
		
		public IEnumerable<OleDbFileType> FileTypes { get { return _fileTypes; } }

		public IEnumerable<string> InstalledProviders { get { return _installedProviders; } }

		public IEnumerable<OleDbFileTypeInfo> AvailableFileTypes { get { return _availableFileTypes; } }

		/// <summary>
		/// Built by the parameterless constructor, so initializing it reads the embedded settings
		/// resource and lists the installed providers.
		/// </summary>
		public static DYMO_OleDbSettings Default = new DYMO_OleDbSettings();

		#endregion

		/// <summary>
		/// Finds an available file type by its extension
		/// </summary>
		public OleDbFileTypeInfo GetFileTypeByExtension(string extension)
		{
			// Lower-cases the key and returns the first available type whose Extensions contain
			// it, or null. Callers strip the dot first, so "xlsx" is expected, not ".xlsx". The
			// extension must not be null.
			return _availableFileTypes.FirstOrDefault(ft => ft.Extensions.Contains(extension.ToLower()));
		}

		public static string GetOleDbProviderName()
		{
			return "System.Data.OleDb";
		}

		/// <summary>
		/// Reads no XML and lists no providers, so the caller decides which provider names count as
		/// installed.
		/// </summary>
		public DYMO_OleDbSettings(IEnumerable<OleDbProvider> providers,	IEnumerable<OleDbFileType> fileTypes, IEnumerable<string> installedProviders)
		{
			_providers = providers;
			_fileTypes = fileTypes;
			_installedProviders = installedProviders;
			_availableFileTypes = InitAvailableFileTypes(providers, fileTypes, installedProviders);
		}

		public DYMO_OleDbSettings()
		{
			// The three fields must be filled before InitAvailableFileTypes, which reads all of
			// them.
			XmlDocument doc = new XmlDocument();
			Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"DYMO.WPFCommon.DataSourceClasses.OleDbSettings.xml"
				);
			doc.Load(resourceStream);
			_providers = LoadProviders(doc);
			_fileTypes = LoadFileTypes(doc);
			_installedProviders = InitInstalledProviders();

			_availableFileTypes = InitAvailableFileTypes(_providers, _fileTypes, _installedProviders);
		}

		/// <summary>
		/// Loads settings from docStream
		/// </summary>
		/// <param name="docStream"></param>
		public DYMO_OleDbSettings(Stream docStream)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, loading fetches no external DTD or entity that the stream refers
			// to.
			doc.XmlResolver = null;
			doc.Load(docStream);
			_providers = LoadProviders(doc);
			_fileTypes = LoadFileTypes(doc);
			_installedProviders = InitInstalledProviders();

			_availableFileTypes = InitAvailableFileTypes(_providers, _fileTypes, _installedProviders);
		}

		/// <summary>
		/// Yields at most one entry per file type, in file-type order. A provider-independent type
		/// is kept with a null provider. Any other type is paired with the first provider, in XML
		/// order, that is installed and lists a FileType with the same Id; if no provider
		/// qualifies, the type is dropped. For example, if providers A (not installed) and B
		/// (installed) both list Id x, type x is paired with B.
		/// </summary>
		private static IEnumerable<OleDbFileTypeInfo> InitAvailableFileTypes(IEnumerable<OleDbProvider> providers,
			IEnumerable<OleDbFileType> fileTypes, IEnumerable<string> availableProviders)
		{
			List<OleDbFileTypeInfo> result = new List<OleDbFileTypeInfo>();
			foreach (OleDbFileType fileType in fileTypes)
			{
				if (fileType.IsProviderIndependent)
				{
					result.Add(new OleDbFileTypeInfo(fileType, null));
				}
				else
				{
					foreach (OleDbProvider provider in providers)
					{
						if (availableProviders.Contains(provider.Name))
						{
							OleDbProviderFileType oleDbProviderFileType = provider.FileTypes.FirstOrDefault(ft => ft.Id == fileType.Id);
							if (oleDbProviderFileType != null)
							{
								result.Add(new OleDbFileTypeInfo(fileType, provider));
								break;
							}
						}

					}
				}
			}
			return result;
		}

		/// <summary>
		/// http://support.microsoft.com/kb/178998/
		/// </summary>
		/// <returns></returns>
		private static IEnumerable<string> InitInstalledProviders()
		{
			// Takes the SOURCES_NAME column of each enumerator row, in the order returned; these
			// names must match the providers' Name attributes exactly.
			var enumerator = new OleDbEnumerator();
			System.Data.DataTable dataTable = enumerator.GetElements();

			var providers = new List<string>();
			foreach (System.Data.DataRow row in dataTable.Rows)
			{
				string provName = row["SOURCES_NAME"].ToString();
				Trace.TraceInformation("InitInstalledProviders(): found '{0}'", provName);
				providers.Add(provName);
			}
			return providers;
		}

		private static IEnumerable<OleDbFileType> LoadFileTypes(XmlNode doc)
		{
			List<OleDbFileType> result = new List<OleDbFileType>();
			// The path is relative to the document node, so the root element must be
			// OleDbSettings; without it the list is empty.
			foreach (XmlElement node in doc.SelectNodes("OleDbSettings/FileTypes/FileType"))
			{
				result.Add(LoadFileType(node));
			}
			return result;
		}

		private static OleDbFileType LoadFileType(XmlNode node)
		{
			// Id is required. IsProviderIndependent and OneTablePerFile default to false when
			// absent, and bool.Parse rejects any value other than true or false.
			string id = node.Attributes["Id"].Value;

			XmlAttribute attr = node.Attributes["IsProviderIndependent"];
			bool isProviderIndependent = (attr != null) && bool.Parse(attr.Value);

			attr = node.Attributes["Extensions"];
			string extensions = (attr != null) ? attr.Value : string.Empty;

			attr = node.Attributes["OneTablePerFile"];
			bool oneTablePerFile = attr != null && bool.Parse(attr.Value);

			ImmutableDictionary<string, string> names = GetNames(node["Names"]);

			// Splits on commas without trimming: "a,b" gives ["a", "b"], and a missing attribute
			// gives one empty string.
			return new OleDbFileType(id, isProviderIndependent, extensions.Split(','), names, oneTablePerFile);
		}

		/// <summary>
		/// Maps each child element's name to its text and skips non-element nodes. A repeated name
		/// keeps the last text, and a missing Names element gives an empty dictionary; for example
		/// &lt;Names&gt;&lt;a&gt;X&lt;/a&gt;&lt;/Names&gt; yields {a: X}.
		/// </summary>
		private static ImmutableDictionary<string, string> GetNames(XmlNode element)
		{
			if (element == null)
				return ImmutableDictionary<string, string>.Empty;

			var result = new Dictionary<string, string>();
			for (XmlNode node = element.FirstChild; node != null; node = node.NextSibling)
			{
				XmlElement el = node as XmlElement;
				if (el != null)
				{
					result[el.Name] = el.InnerText;
				}
			}

			return new ImmutableDictionary<string, string>(result);
		}

		private static IEnumerable<OleDbProvider> LoadProviders(XmlNode doc)
		{
			List<OleDbProvider> result = new List<OleDbProvider>();
			foreach (XmlElement node in doc.SelectNodes("OleDbSettings/Providers/Provider"))
			{
				result.Add(LoadProvider(node));
			}
			return result;
		}

		private static OleDbProvider LoadProvider(XmlNode node)
		{
			// Name is required; each FileType child is read through an XmlRetriever that has no
			// format provider and no version.
			string name = node.Attributes["Name"].Value;
			List<OleDbProviderFileType> fileTypes = new List<OleDbProviderFileType>();
			foreach (XmlElement fileType in node.SelectNodes("FileType"))
			{
				var r = new XmlRetriever(fileType, (IFormatProvider)null, (VersionNumber)null);
				fileTypes.Add(LoadProviderFileType(r));
			}
			return new OleDbProvider(name, fileTypes);
		}

		private static OleDbProviderFileType LoadProviderFileType(XmlRetriever xmlRetriever)
		{
			string id = xmlRetriever.Root.Attributes["Id"].Value;
			string extensions = xmlRetriever.AsString("Extensions");
			bool isHeaderSupported = false;
			// Stays null without an ExtendedProperties element, and GetConnectionString then adds
			// no Extended Properties at all.
			Dictionary<string, string> extendedPropertiesPerExtension = null;
			XmlElement extendedPropertiesElement = xmlRetriever.Root["ExtendedProperties"];
			if (extendedPropertiesElement != null)
			{
				XmlAttribute attr = extendedPropertiesElement.Attributes["HeaderSupported"];
				isHeaderSupported = attr != null && bool.Parse(attr.Value);
				extendedPropertiesPerExtension = new Dictionary<string, string>();

				XmlAttribute attribute = extendedPropertiesElement.Attributes["Value"];
				// A Value attribute is stored under the empty key as the value for every
				// extension, and any Extension children are then ignored. Otherwise each Extension
				// child maps its Ext to its Value, and a repeated Ext keeps the last value.
				if (attribute != null)
				{
					extendedPropertiesPerExtension[string.Empty] = attribute.Value;
				}
				else
				{
					foreach (XmlElement extensionElement in extendedPropertiesElement.SelectNodes("Extension"))
					{
						extendedPropertiesPerExtension[extensionElement.Attributes["Ext"].Value] = extensionElement.Attributes["Value"].Value;
					}
				}
			}

			ImmutableDictionary<string, string> extendedPropertiesPerExtensionImm = extendedPropertiesPerExtension != null ?
				new ImmutableDictionary<string, string>(extendedPropertiesPerExtension) : null;
			return new OleDbProviderFileType(id,
				extensions.Split(','), isHeaderSupported, extendedPropertiesPerExtensionImm);
		}

		public OleDbFileTypeInfo GetFileType(string filePath)
		{
			// For example "a.XLSX" gives ".XLSX", then "xlsx".
			string fileExt = FileExtensionToOleDbExtension(Path.GetExtension(filePath));
			return GetFileTypeByExtension(fileExt);
		}

		/// <summary>
		/// Builds one "N (*.a;*.b)|*.a;*.b" pair for each available type, in order, joined by '|'.
		/// The trailing ';' of each list and the final '|' are trimmed, and types whose fold adds
		/// no text are skipped.
		/// </summary>
		public string GetOpenFileDialogFilter()
		{
			StringBuilder result = new StringBuilder();
			foreach (OleDbFileTypeInfo fileTypeInfo in AvailableFileTypes)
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

		public string GetConnectionString(string filePath, bool hasHeaderLine)
		{
			var result = new OleDbConnectionStringBuilder();
			string fileExt = FileExtensionToOleDbExtension(Path.GetExtension(filePath));
			OleDbFileTypeInfo fileTypeInfo = GetFileTypeByExtension(fileExt);
			// An unsupported extension yields an empty string and a warning, not an exception.
			if (fileTypeInfo == null)
			{
				Trace.TraceWarning("OleDbUtils.GetConnectionString: '{0}': extension '{1}' is not supported", filePath, fileExt);
				return string.Empty;
			}
			
			if (fileTypeInfo.FileType.IsProviderIndependent)
			{
				result.FileName = filePath;
			}
			else
			{
				result.Provider = fileTypeInfo.Provider.Name;
				if (fileTypeInfo.FileType.IsOneTablePerFile)
				{
					// For one-table-per-file types the folder is the data source and each file is
					// a table in it; GetTableNames relies on this.
					result.DataSource = Path.GetDirectoryName(filePath);
				}
				else
				{
					result.DataSource = filePath;
				}

				// InitAvailableFileTypes paired this provider with this type only because the
				// provider lists a FileType with the same Id.
				OleDbProviderFileType oleDbProviderFileType = fileTypeInfo.Provider.GetFileTypeById(fileTypeInfo.Id);
				ImmutableDictionary<string, string> extendedProperties =
					oleDbProviderFileType.ExtendedPropertiesPerExtension;
				if (extendedProperties != null)
				{
					// An entry for the exact extension wins over the empty-key default; if neither
					// exists, the value is empty and a warning is traced. With value X and header
					// support, hasHeaderLine true gives "X;HDR=Yes"; with no value found it gives
					// ";HDR=No".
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
					// The builder quotes the value when it holds semicolons.
					result[ExtendedPropertiesKey] = extendedPropertyValue;
				}
			}

			return result.ToString();
		}

		public string FileExtensionToOleDbExtension(string extension)
		{
			// Null or empty input comes back unchanged; otherwise the value is lower-cased and one
			// leading dot removed, so ".CSV" and "csv" both give "csv".
			if (string.IsNullOrEmpty(extension))
				return extension;
			extension = extension.ToLower();
			if (extension[0] == '.')
				return extension.Substring(1);
			return extension;
		}

		public string GetConnectionString(string filePath)
		{
			return GetConnectionString(filePath, false);
		}

		/// <summary>
		/// Checks if file format is supported 
		/// </summary>
		/// <param name="extension"></param>
		/// <returns></returns>
		public bool IsHeaderLineSupported(string extension)
		{
			extension = FileExtensionToOleDbExtension(extension);
			OleDbFileTypeInfo fileTypeInfo = GetFileTypeByExtension(extension);
			if (fileTypeInfo == null)
			{
				return false;
			}
			// A provider-independent type has no provider to consult, so it never reports header
			// support.
			if (fileTypeInfo.FileType.IsProviderIndependent)
			{
				return false;
			}
			OleDbProviderFileType oleDbProviderFileType = fileTypeInfo.Provider.GetFileTypeById(fileTypeInfo.Id);
			return oleDbProviderFileType.IsHeaderSupported;
		}

		public List<string> GetTableNames(string filePath)
		{
			List<string> tableNames = new List<string>();
			string fileExt = FileExtensionToOleDbExtension(Path.GetExtension(filePath));
			OleDbFileTypeInfo fileTypeInfo = GetFileTypeByExtension(fileExt);
			// The connection always uses no header line. Only TABLE and VIEW rows of the Tables
			// schema are kept, in schema order.
			using (OleDbConnection connection = new OleDbConnection(GetConnectionString(filePath, false)))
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
			// With the folder as data source, the schema lists every file in it. The list is
			// therefore narrowed to this file's single table, or emptied with a warning if none
			// matches.
			if (fileTypeInfo.FileType.IsOneTablePerFile)
			{
				string fileName = Path.GetFileName(filePath);
				string tableName = string.Empty;

				foreach (string table in tableNames)
				{
					// Tables are checked in schema order and the first hit wins. A name without
					// "#ext" that appears in the path, such as data for data.csv, yields the file
					// name data.csv itself. A name such as data#csv becomes data.csv and wins when
					// the file name starts with it.
					string checkedTable = table.Replace("#", @".");

					//tableName in file sheet format, filter out sheet name from file name instead of tableName from file name
					if (!table.Contains('#' + fileExt.ToString()) && filePath.Contains(checkedTable))
					{
						checkedTable = Path.GetFileName(filePath);
						tableName = checkedTable;
						break;
					}

					if(fileName.IndexOf(checkedTable) == 0)
					{
						tableName = table;
						break;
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
