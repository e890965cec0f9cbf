/*
 * Reads an XML description of OLE DB providers and file types, from the embedded resource or a
 * caller's stream, and asks the machine which OLE DB providers are installed. It then pairs each
 * file type with the first installed provider that lists it. That list of available file types
 * drives every lookup by extension, which in turn builds OLE DB connection strings and lists the
 * tables in a data file. The constructors fill all four collections, and the methods shown here
 * only read them afterwards. Extensions are lower-cased and stripped of a leading dot before each
 * lookup.
 */
namespace DYMO.LabelAPI.Windows
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.OleDb;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Xml;

	/// <summary>OleDB provider and file type settings</summary>
	public class DYMO_OleDbSettings
	{
		/// <summary>
		/// Key under which the per-file-type extended properties, with any HDR flag, are written
		/// into the connection string.
		/// </summary>
		private const string ExtendedPropertiesKey = "Extended Properties";

		private readonly IEnumerable<OleDbProvider> _providers;

		private readonly IEnumerable<OleDbFileType> _fileTypes;

		private readonly IEnumerable<string> _installedProviders;

		/// <summary>
		/// Derived from the other three collections, so it holds only file types that can be opened
		/// on this machine.
		/// </summary>
		private readonly IEnumerable<OleDbFileTypeInfo> _availableFileTypes;

		/// <summary>
		/// Gets the available olede db providers.
		/// </summary>
		public IEnumerable<OleDbProvider> Providers
		{
			get
			{
				return this._providers;
			}
		}

		/// <summary>
		/// Gets the available file types.
		/// </summary>
		public IEnumerable<OleDbFileType> FileTypes
		{
			get
			{
				return this._fileTypes;
			}
		}

		/// <summary>
		/// Gets the installed providers.
		/// </summary>
		public IEnumerable<string> InstalledProviders
		{
			get
			{
				return this._installedProviders;
			}
		}

		/// <summary>
		/// Gets the available file types.
		/// </summary>
		public IEnumerable<OleDbFileTypeInfo> AvailableFileTypes
		{
			get 
			{
				return this._availableFileTypes;
			}
		}

		/// <summary>
		/// Gets OleDbFileTypeInfo by file type extension
		/// </summary>
		/// <param name="extension">
		/// File extension
		/// </param>
		/// <returns>
		/// File type information
		/// </returns>
		public OleDbFileTypeInfo GetFileTypeByExtension(string @extension)
		{
			// Returns the first available file type whose Extensions contain the lower-cased
			// argument, or null when none does; the argument must not be null because ToLower is
			// called on it.
			return this._availableFileTypes.FirstOrDefault(ft => ft.Extensions.Contains(@extension.ToLower()));
		}

		public static string GetOleDbProviderName()
		{
			return "System.Data.OleDb";
		}
		
		/// <summary>
		/// Shared instance built by the parameterless constructor when the class is initialised, so
		/// the embedded XML is loaded and providers are enumerated once for every DymoOleDataSource
		/// that uses it.
		/// </summary>
		public static DYMO_OleDbSettings Default = new DYMO_OleDbSettings();

		#region Constructors

		/// <summary>Initializes a new instance of the <see cref="DYMO_OleDbSettings"/> class. 构造函数</summary>
		public DYMO_OleDbSettings(IEnumerable<OleDbProvider> providers, IEnumerable<OleDbFileType> fileTypes, IEnumerable<string> installedProviders)
		{
			this._providers = providers;
			this._fileTypes = fileTypes;
			this._installedProviders = installedProviders;
			// The available list is built into a new List here, so changing the passed collections
			// later does not change AvailableFileTypes.
			this._availableFileTypes = InitAvailableFileTypes(providers, fileTypes, installedProviders);
		}

		/// <summary>Initializes a new instance of the <see cref="DYMO_OleDbSettings"/> class. 构造函数</summary>
		public DYMO_OleDbSettings()
		{
			XmlDocument doc = new XmlDocument();
			// The resource name must match the embedded file's full manifest name.
			Stream oleDBSettings = Assembly.GetExecutingAssembly()
				.GetManifestResourceStream("DYMO.LabelAPI.Windows.OleDB.OleDbSettings.xml");
			doc.Load(oleDBSettings);
			this._providers = LoadProviders(doc);
			this._fileTypes = LoadFileTypes(doc);
			// Installed providers come from the live OLE DB enumerator, not from the XML, so the
			// same XML can give different available file types on different machines.
			this._installedProviders = InitInstalledProviders();
			this._availableFileTypes = InitAvailableFileTypes(this._providers, this._fileTypes, this._installedProviders);
		}

		/// <summary>
		/// Same as the parameterless constructor, but the XML comes from the caller, who keeps
		/// ownership of the stream.
		/// </summary>
		public DYMO_OleDbSettings(Stream docStream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(docStream);
			this._providers = LoadProviders(doc);
			this._fileTypes = LoadFileTypes(doc);
			this._installedProviders = InitInstalledProviders();
			this._availableFileTypes = InitAvailableFileTypes(this._providers, this._fileTypes, this._installedProviders);
		}

		#endregion Constructors
		
		#region Private methods

		/// <summary>
		/// Walks file types in XML order; each appears at most once in the result, and a
		/// provider-dependent type with no installed provider listing its Id is left out.
		/// </summary>
		private static IEnumerable<OleDbFileTypeInfo> InitAvailableFileTypes(IEnumerable<OleDbProvider> providers,
			IEnumerable<OleDbFileType> fileTypes, IEnumerable<string> availableProviders)
		{
			List<OleDbFileTypeInfo> result = new List<OleDbFileTypeInfo>();
			foreach (OleDbFileType fileType in fileTypes)
			{
				if (fileType.IsProviderIndependent)
				{
					// No provider is attached; GetConnectionString then sets only File Name for
					// this type.
					result.Add(new OleDbFileTypeInfo(fileType, null));
				}
				else
				{
					foreach (OleDbProvider provider in providers)
					{
						if (availableProviders.Contains(provider.Name))
						{
							// Providers are tried in XML order and the loop breaks on the first
							// match, e.g. if providers A and B are both installed and both list
							// type "x", only A is used.
							if (provider.FileTypes.FirstOrDefault(ft => ft.Id == fileType.Id) != null)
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
		/// Collects SOURCES_NAME from each enumerator row; these names are compared with each
		/// provider's Name attribute from the XML.
		/// </summary>
		private static IEnumerable<string> InitInstalledProviders()
		{
			OleDbEnumerator enumerator = new OleDbEnumerator();

			DataTable table = enumerator.GetElements();

			List<string> available = new List<string>();

			foreach (DataRow row in table.Rows)
			{
				string sourceName = row["SOURCES_NAME"].ToString();
				Trace.TraceInformation("InitInstalledProviders(): found '{0}'", sourceName);
				available.Add(sourceName);
			}

			return available;
		}
		
		/// <summary>
		/// The path is relative to the document, so the root element must be OleDbSettings.
		/// </summary>
		private static IEnumerable<OleDbFileType> LoadFileTypes(XmlNode doc)
		{
			List<OleDbFileType> result = new List<OleDbFileType>();

			foreach (XmlElement fileType in doc.SelectNodes("OleDbSettings/FileTypes/FileType"))
			{
				result.Add(LoadFileType(fileType));
			}

			return result;
		}

		private static OleDbFileType LoadFileType(XmlNode node)
		{
			// Id is required; without it the attribute lookup yields null and reading Value
			// throws.
			string id = node.Attributes["Id"].Value;

			XmlAttribute attr = node.Attributes["IsProviderIndependent"];
			// A missing optional flag means false; a present one must parse as a boolean or
			// bool.Parse throws.
			bool isProviderIndependent = (attr != null && bool.Parse(attr.Value));

			attr = node.Attributes["Extensions"];
			// A missing attribute gives an empty string, which Split turns into a single empty
			// entry.
			string extensions = (attr != null ? attr.Value : string.Empty);

			attr = node.Attributes["OneTablePerFile"];
			bool oneTablePerFile = (attr != null && bool.Parse(attr.Value));

			Dictionary<string, string> names = GetNames(node["Names"]);
			
			return new OleDbFileType(
				id, 
				isProviderIndependent, 
				extensions.Split(','), 
				names,
				oneTablePerFile);
		}

		/// <summary>
		/// Maps each child element's tag name to its text, skipping non-element children; a
		/// repeated tag keeps its last text, and a missing Names element gives an empty map.
		/// </summary>
		private static Dictionary<string, string> GetNames(XmlNode element)
		{
			if (element == null)
			{
				return new Dictionary<string, string>();
			}
			Dictionary<string, string> names = new Dictionary<string, string>();
			for (XmlNode child = element.FirstChild; child != null; child = child.NextSibling)
			{
				XmlElement el = child as XmlElement;
				if (el != null)
				{
					names[el.Name] = el.InnerText;
				}
			}

			return names;
		}

		private static IEnumerable<OleDbProvider> LoadProviders(XmlNode doc)
		{
			List<OleDbProvider> result = new List<OleDbProvider>();

			foreach (XmlElement provider in doc.SelectNodes("OleDbSettings/Providers/Provider"))
			{
				result.Add(LoadProvider(provider));
			}

			return result;
		}

		private static OleDbProvider LoadProvider(XmlNode node)
		{
			string name = node.Attributes["Name"].Value;
			List<OleDbProviderFileType> fileTypes = new List<OleDbProviderFileType>();

			foreach (XmlElement fileType in node.SelectNodes("FileType"))
			{
				fileTypes.Add(LoadProviderFileType(fileType));
			}

			return new OleDbProvider(name, fileTypes);
		}

		/// <summary>
		/// Unlike LoadFileType, extensions come from a required child element here. Without an
		/// ExtendedProperties element the dictionary stays null and GetConnectionString writes no
		/// extended properties.
		/// </summary>
		private static OleDbProviderFileType LoadProviderFileType(XmlElement fileTypeNode)
		{
			string id = fileTypeNode.GetAttribute("Id");
			string extensions = fileTypeNode["Extensions"].InnerText;

			bool headerSupported = false;

			Dictionary<string, string> extendedProperties = null;
			XmlElement ext = fileTypeNode["ExtendedProperties"];
			if (ext != null)
			{
				XmlAttribute attr = ext.Attributes["HeaderSupported"];
				headerSupported = (attr != null && bool.Parse(attr.Value));

				extendedProperties = new Dictionary<string, string>();

				attr = ext.Attributes["Value"];
				if (attr != null)
				{
					// A single Value serves every extension and is stored under the empty key,
					// which GetConnectionString uses as its fallback.
					extendedProperties[string.Empty] = attr.Value;
				}
				else
				{
					// extension-specific extended properties
					foreach (XmlElement extension in ext.SelectNodes("Extension"))
					{
						// Otherwise there is one entry per Extension child, keyed by its Ext
						// attribute; a repeated Ext keeps the later value.
						extendedProperties[extension.Attributes["Ext"].Value] = extension.Attributes["Value"].Value;
					}
				}
			}

			return new OleDbProviderFileType(
				id,
				extensions.Split(','),
				headerSupported,
				extendedProperties);
		}
		#endregion Private methods
		#region Public methods

		public OleDbFileTypeInfo GetFileType(string filePath)
		{
			// Path.GetExtension gives a form such as ".CSV", which is normalised to "csv"; the
			// result is null for unsupported extensions.
			string fileExtension = this.FileExtensionToOleDbExtension(Path.GetExtension(filePath));
			return GetFileTypeByExtension(fileExtension);
		}

		public string GetOpenFileDialogFilter()
		{
			return OleDbUtils.GetOpenFileDialogFilter(this);
		}

		/// <summary>
		/// Returns OleDB connection string
		/// </summary>
		/// <param name="filePath">
		/// File path
		/// </param>
		/// <param name="hasHeaderLine">
		/// True if first line is header line, false otherwise
		/// </param>
		/// <returns>
		/// OleDB connection string
		/// </returns>
		public string GetConnectionString(string filePath, bool hasHeaderLine)
		{
			OleDbConnectionStringBuilder result = new OleDbConnectionStringBuilder();

			string fileExtension = this.FileExtensionToOleDbExtension(Path.GetExtension(filePath));
			OleDbFileTypeInfo fileType = this.GetFileTypeByExtension(fileExtension);

			if (fileType == null)
			{
				Trace.TraceWarning("OleDbUtils.GetConnectionString: '{0}': extension '{1}' is not supported",
				                   filePath, fileExtension);

				// An unsupported extension yields an empty connection string rather than an
				// exception.
				return string.Empty;
			}

			if (fileType.FileType.IsProviderIndependent)
			{
				// Example: .udl file
				result.FileName = filePath;
			}
			else
			{
				result.Provider = fileType.Provider.Name;
				// One-table-per-file formats point Data Source at the folder, where each file is a
				// table, e.g. C:\data\list.csv gives C:\data; other formats point at the file
				// itself.
				if (fileType.FileType.IsOneTablePerFile)
				{
					result.DataSource = Path.GetDirectoryName(filePath);
				}
				else
				{
					result.DataSource = filePath;
				}

				OleDbProviderFileType providerFileType = fileType.Provider.GetFileTypeById(fileType.Id);

				Dictionary<string, string> extendedPropertiesPerExtension = providerFileType.ExtendedPropertiesPerExtension;

				if (extendedPropertiesPerExtension != null)
				{
					string extendedProperties = string.Empty;
					// Lookup order is the exact extension, then the empty-key default. If neither
					// exists, an empty value is still written, with HDR appended when supported.
					if (extendedPropertiesPerExtension.ContainsKey(fileExtension))
					{
						extendedProperties = extendedPropertiesPerExtension[fileExtension];
					}
					else if (extendedPropertiesPerExtension.ContainsKey(string.Empty))
					{
						extendedProperties = extendedPropertiesPerExtension[string.Empty];
					}
					else
					{
						Trace.TraceWarning("OleDbUtils.GetConnectionString: unable to get extended properties for extension'{0}'",
							fileExtension);
					}

					// HDR is appended after a semicolon, so a base value P becomes "P;HDR=Yes"; an
					// empty base yields ";HDR=Yes".
					if (providerFileType.IsHeaderSupported)
					{
						if (hasHeaderLine)
						{
							extendedProperties += ";HDR=Yes";
						}
						else
						{
							extendedProperties += ";HDR=No";

						}
					}

					result[ExtendedPropertiesKey] = extendedProperties;
				}
			}

			// The builder quotes values that contain semicolons, so the combined extended
			// properties stay one key.
			return result.ToString();
		}

		/// <summary>
		/// Returns lower case file extension without dot prefix, if original parameter starts with dot sign.
		/// </summary>
		/// <param name="extension">The file extension.</param>
		/// <returns>The file extension.</returns>
		public string FileExtensionToOleDbExtension(string extension)
		{
			// Null or empty input is returned unchanged; otherwise ".XLSX" becomes "xlsx", and
			// "csv" stays "csv".
			if (string.IsNullOrEmpty(extension))
			{
				return extension;
			}

			extension = extension.ToLower();
			if (extension[0] == '.')
			{
				return extension.Substring(1);
			}

			return extension;
		}

		/// <summary>
		/// Returns OleDB connection string. First line is treaten as non-data line.
		/// </summary>
		/// <param name="filePath">
		/// File path
		/// </param>
		/// <returns>
		/// OleDB connection string
		/// </returns>
		public string GetConnectionString(string filePath)
		{
			// Treats the file as having no header line.
			return this.GetConnectionString(filePath, false); 
		}

		/// <summary>
		/// Accepts an extension with or without the dot. Returns false for unsupported types and
		/// for provider-independent ones.
		/// </summary>
		public bool IsHeaderLineSupported(string extension)
		{
			extension = this.FileExtensionToOleDbExtension(extension);

			OleDbFileTypeInfo fileType = this.GetFileTypeByExtension(extension);
			if (fileType == null)
			{
				return false;
			}

			if (fileType.FileType.IsProviderIndependent)
			{
				return false; // still not supported
			}

			return fileType.Provider.GetFileTypeById(fileType.Id).IsHeaderSupported;
		}

		/// <summary>
		/// Gets table names for specified file path
		/// </summary>
		/// <param name="filePath">
		/// File path
		/// </param>
		/// <returns>
		/// The table names.
		/// </returns>
		public List<string> GetTableNames(string filePath)
		{
			List<string> names = new List<string>();
			string extension = this.FileExtensionToOleDbExtension(Path.GetExtension(filePath));
			OleDbFileTypeInfo fileType = this.GetFileTypeByExtension(extension);
			// Tables are listed with the no-header connection string; only entries of type TABLE
			// or VIEW are kept.
			string connectionString = this.GetConnectionString(filePath, false);

			try
			{
				using (OleDbConnection dbConn = new OleDbConnection(connectionString))
				{
					dbConn.Open();
					foreach (DataRow row in dbConn.GetSchema("Tables").Rows)
					{
						string tableType = row["TABLE_TYPE"].ToString();
						if (tableType == "TABLE" || tableType == "VIEW")
						{
							names.Add(row["TABLE_NAME"].ToString());
						}
					}
				}

				// For one-table-per-file formats the folder reports every file as a table, so the
				// list is narrowed to the one for this file; the provider writes the dot as '#',
				// e.g. "list#csv".
				if (fileType.FileType.IsOneTablePerFile)
				{
					string fileName = Path.GetFileName(filePath);
					string tableName = string.Empty;

					foreach (string name in names)
					{
						string tableNameAsFileName = name.Replace("#", ".");

						// A name without "#ext" whose dotted form occurs in the path yields the
						// file name itself. Otherwise the first name the file name starts with
						// wins, e.g. list.csv matches "list#csv".
						if (!name.Contains("#" + extension.ToString()) && filePath.Contains(tableNameAsFileName))
						{
							tableNameAsFileName = Path.GetFileName(filePath);
							tableName = tableNameAsFileName;
							break;
						}

						if (fileName.IndexOf(tableNameAsFileName) == 0)
						{
							tableName = name;
							break;
						}
					}

					// After this the list holds at most one name; if no name matches it stays
					// empty and a warning is traced.
					names.Clear();

					if (!string.IsNullOrEmpty(tableName))
					{
						names.Add(tableName);
					}
					else
					{
						Trace.TraceWarning("OleDbUtils.GetTableNames: unable to get table name for file name '{0}'",
						                   filePath);
					}
				}
			}
			catch
			{
				// unreadable or unsupported files yield no table names
			}
			return names;
		}
		#endregion Public methods
	}
}
