/*
 * Maps data files to OleDb providers and builds what is needed to open them: dialog filters,
 * connection strings, header flags and table lists. OleDbUtils works through a DYMO_OleDbSettings
 * and resolves a file's lowercased, dot-less extension to an OleDbFileTypeInfo. That object pairs
 * a provider-neutral OleDbFileType with an OleDbProvider and that provider's OleDbProviderFileType
 * with the same Id. Provider-independent types are opened through the FileName keyword alone.
 * Other types use Provider, Data Source and Extended Properties taken from the provider file type.
 * OleExtensions copies a DataTable into one that holds only text values.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using DYMO.LabelAPI.NativeLibraries.Common;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using System.IO;
using DYMO.LabelAPI.Resources.Localization;
using System.Linq;

namespace DYMO.LabelAPI.Windows
{
    public static class OleDbUtils
    {
        /// <summary>
        /// The connection string keyword under which provider options such as the HDR flag are
        /// stored; GetConnectionString writes it and HasHeaderLine reads it.
        /// </summary>
        private const string ExtendedPropertiesKey = "Extended Properties";

        //Get the OleDb provider name.
        public static string GetOleDbProviderName()
        {
            return "System.Data.OleDb";
        }

        /// <summary>
        /// Builds a dialog filter of description|pattern pairs: first an entry listing each
        /// distinct extension across all types, then one entry per file type. With types Text (csv,
        /// txt) and Sheet (xls) the result is 'X | *.csv;*.txt;*.xls;|Text
        /// (*.csv;*.txt)|*.csv;*.txt|Sheet (*.xls)|*.xls', where X is DataLoc.AllFiles.
        /// </summary>
        public static string GetOpenFileDialogFilter(this DYMO_OleDbSettings settings)
        {
            StringBuilder sb = new StringBuilder();

            IEnumerable<string> extensions = settings.AvailableFileTypes.SelectMany(ft => ft.Extensions, (ft, ext) => ext).Distinct();

            sb.Append(string.Format("{0} | ", DataLoc.AllFiles));

            foreach (string ext in extensions)
            {
                sb.Append(string.Format("*.{0};", ext));
            }

            sb.Append(@"|");

            foreach (OleDbFileTypeInfo fileType in settings.AvailableFileTypes)
            {
                StringBuilder extensionsSB = new StringBuilder();
                foreach (string ext in fileType.Extensions)
                {
                    extensionsSB.Append(string.Format("*.{0};", ext));
                }

                // File types with no extensions are skipped; otherwise the trailing semicolon is
                // dropped and the pattern appears both in the description and as the filter.
                if(extensionsSB.Length > 0)
                {
                    extensionsSB.Remove(extensionsSB.Length - 1, 1);
                    sb.AppendFormat(@"{0} ({1})|{1}|", fileType.Name, extensionsSB);
                }
            }

            if (sb.Length > 0)
            {
                //Remove the last '|'
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Normalises the path's extension first, so 'Data.CSV' is looked up as 'csv'.
        /// </summary>
        public static OleDbFileTypeInfo GetFileType(this DYMO_OleDbSettings settings, string filePath)
        {
            string ext = FileExtensionToOleDbExtension(Path.GetExtension(filePath));
            return settings.GetFileTypeByExtension(ext);
        }

        /// <summary>
        /// Get path to file or directory from a connection string
        /// </summary>
        /// <param name="connectionString">OleDb connection string</param>
        /// <returns>Empty string if it can't be found or a valid file path</returns>
        public static string GetFileNameFromConnectionString(string connectionString, string tableName)
        {
            // Checks in order: the FileName keyword, then a Data Source that names an existing
            // file, then, if Data Source is an existing directory, a table file inside it. Every
            // other case returns an empty string.
            OleDbConnectionStringBuilder csb = new OleDbConnectionStringBuilder(connectionString);

            if (!string.IsNullOrEmpty(csb.FileName))
            {
                return csb.FileName;
            }

            if (File.Exists(csb.DataSource))
            {
                return csb.DataSource;
            }

            if (!Directory.Exists(csb.DataSource))
            {
                return string.Empty;
            }

            //This is for one file per table file types, such as dtf (dBase)
            //Data source points to a directory - table name is the file name.
            //The filename on the drive might contains a dot where a table name 
            //has a pound sign instead of a dot

            string name = tableName.Replace('#', '.');

            // Table names carry '#' where the file name has '.', so table 'orders#dbf' is first
            // tried as 'orders.dbf'; tableName must not be null on this path.
            string filePath = Path.Combine(csb.DataSource, name);
            if (File.Exists(filePath))
            {
                return filePath;
            }

            // Fallback for table names without an extension: table 'orders' is tried as
            // 'orders.dbf'.
            filePath = Path.Combine(csb.DataSource, tableName + ".dbf");
            if (File.Exists(filePath))
            {
                return filePath;
            }

            return string.Empty;
        }       
        
        /// <summary>
        /// Get the connection string for the selected OleDb driver 
        /// </summary>
        /// <returns>Connection string</returns>
        public static string GetConnectionString(this DYMO_OleDbSettings settings, string filePath, bool hasHeaderLine)
        {
            OleDbConnectionStringBuilder csb = new OleDbConnectionStringBuilder();

            string ext = FileExtensionToOleDbExtension(Path.GetExtension(filePath));

            var fileType = settings.GetFileTypeByExtension(ext);
            // An extension with no matching file type yields an empty string after a trace
            // warning, and callers must treat that as unsupported.
            if (fileType == null)
            {
                Trace.TraceWarning("OleDbUtils.GetConnectionString: '{0}': extension '{1}' is not supported", filePath, ext);
                return string.Empty;
            }

            // Provider-independent types set only FileName, so no Provider, Data Source or
            // Extended Properties are written.
            if (fileType.FileType.IsProviderIndependent)
            {
                csb.FileName = filePath;
            }
            else
            {
                csb.Provider = fileType.Provider.Name;

                if (fileType.FileType.IsOneTablePerFile)
                {
                    //For events one file per table file types, such as dtf (dBase)
                    //The filename is the table name within a directory, which is the data source
                    csb.DataSource = Path.GetDirectoryName(filePath);
                }
                else
                {
                    csb.DataSource = filePath;
                }

                // The provider must list a file type with the same Id, because its properties are
                // read without a null check.
                var providerFileType = fileType.Provider.GetFileTypeById(fileType.Id);

                var extendedPropertiesPerExtension = providerFileType.ExtendedPropertiesPerExtension;
                if (extendedPropertiesPerExtension != null)
                {
                    //Set the extended properties
                    string extendedProperties;
                    // Extended properties are chosen by the exact normalised extension, then by
                    // the empty-string key as a default for all extensions. If neither exists, an
                    // empty value is used and a warning is traced.
                    if (extendedPropertiesPerExtension.ContainsKey(ext))
                    {
                        extendedProperties = extendedPropertiesPerExtension[ext];
                    }
                    else if (extendedPropertiesPerExtension.ContainsKey(string.Empty))
                    {
                        extendedProperties = extendedPropertiesPerExtension[string.Empty];
                    }
                    else
                    {
                        extendedProperties = "";
                        Trace.TraceWarning("OleDbUtils.GetConnectionString: unable to get extended properties for extension'{0}'", ext);
                    }

                    //Set the HDR property if the file supports it
                    if (providerFileType.IsHeaderSupported)
                    {
                        // The flag is appended after the chosen properties, so a value 'P' becomes
                        // 'P;HDR=Yes', and an empty value becomes ';HDR=No'.
                        if (hasHeaderLine)
                        {
                            extendedProperties += ";HDR=Yes"; //The first row are not data, they are the columns names
                        }
                        else
                        {
                            extendedProperties += ";HDR=No";
                        }
                    }

                    // Extended Properties is written only when the provider file type has a
                    // properties dictionary, even if headers are supported.
                    csb[ExtendedPropertiesKey] = extendedProperties;
                }
            }

            return csb.ToString();
        }

        /// <summary>
        /// Defaults to no header line, so header-capable types get HDR=No.
        /// </summary>
        public static string GetConnectionString(this DYMO_OleDbSettings settings, string filePath)
        {
            return GetConnectionString(settings, filePath, false);
        }       
        
        /// <summary>
        /// Expects an extension that the settings recognise, since the looked-up file type is used
        /// without a null check; provider-independent types report false.
        /// </summary>
        public static bool IsHeaderLineSupported(this DYMO_OleDbSettings settings, string extension)
        {
            extension = FileExtensionToOleDbExtension(extension);

            var fileType = settings.GetFileTypeByExtension(extension);

            if (fileType.FileType.IsProviderIndependent)
            {
                return false;
            }
            else
            {
                return fileType.Provider.GetFileTypeById(fileType.Id).IsHeaderSupported;
            }
        }

        /// <summary>
        /// Parse the connection string to check if the file have a header line 
        /// </summary>
        public static bool HasHeaderLine(string connectionString)
        {
            OleDbConnectionStringBuilder csb = new OleDbConnectionStringBuilder(connectionString);

            if (!csb.ContainsKey(ExtendedPropertiesKey))
            {
                return false;
            }

            string val = csb[ExtendedPropertiesKey].ToString();
            // Reads the text after the first 'HDR=' and checks that it starts with YES in any
            // case: 'HDR=yes;x' gives true, while 'HDR=No', 'HDR= Yes' or a lowercase 'hdr=' key
            // give false.
            int hdrFlagPos = val.IndexOf("HDR=");
            if (hdrFlagPos < 0)
            {
                return false;
            }

            string strHDR = val.Substring(hdrFlagPos + "HDR=".Length);
            return strHDR.ToUpper().IndexOf("YES") == 0;
        }

        /// <summary>
        /// Lowercases and strips one leading dot, so '.CSV' gives 'csv' and 'Txt' gives 'txt'; null
        /// or empty input is returned unchanged.
        /// </summary>
        public static string FileExtensionToOleDbExtension(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return extension;
            }
            extension = extension.ToLower();
            if (extension[0] == '.')
            {
                return extension.Substring(1);    //remove the dot
            }

            return extension;
        }
        
        public static List<string> GetTableNames(this DYMO_OleDbSettings settings, string filePath)
        {
            List<string> tableNames = new List<string>();
            string ext = FileExtensionToOleDbExtension(Path.GetExtension(filePath));

            // A file type must exist for the extension, because it is used without a null check
            // after the table list is read.
            OleDbFileTypeInfo fileType = settings.GetFileTypeByExtension(ext);
            // Opens with the default connection string, which has no header flag; if Open fails
            // the exception propagates and the using block disposes the connection.
            using (OleDbConnection connection = new OleDbConnection(settings.GetConnectionString(filePath)))
            {
                connection.Open();

                foreach (DataRow objSchemaRow in connection.GetSchema("Tables").Rows)
                {
                    string type = objSchemaRow["TABLE_TYPE"].ToString();
                    // Only schema rows whose TABLE_TYPE is TABLE or VIEW are kept; all other types
                    // are skipped.
                    if (type == "TABLE" || type == "VIEW")
                    {
                        tableNames.Add(objSchemaRow["TABLE_NAME"].ToString());
                    }
                }
            }

            // For one-table-per-file types the directory holds many tables, so only the longest table
            // name ('#' read as '.') that is a prefix of the chosen file name is kept. If none
            // matches, an empty list is returned.
            if (fileType.FileType.IsOneTablePerFile)
            {
                //This is for file types with one table per file, such as dbf (dBase) where the result is
                //always the file name (without extension), but then a table name can't be used to query the file   

                string filename = Path.GetFileName(filePath);
                string selected = string.Empty;

                foreach (string tableName in tableNames)
                {
                    string name = tableName.Replace("#", ".");
                    // For file 'orders.old.dbf', tables 'orders' and 'orders#old' both match as
                    // prefixes, and 'orders#old' is kept because it is longer.
                    if (filename.IndexOf(name) == 0 && name.Length > selected.Length)
                    {
                        selected = tableName;
                    }
                }

                tableNames.Clear();

                if (!string.IsNullOrEmpty(selected))
                {
                    tableNames.Add(selected);
                }
                else
                {
                    Trace.TraceWarning("OleDbUtils.GetTableNames: unable to get table name for file name '{0}'", filePath);
                }
            }

            return tableNames;
        }
    }

    /// <summary>
    /// Knowledge about one type of OleDb file type
    /// For a certain file extension it can be valid for several OleDb providers
    /// </summary>
    public class OleDbFileType
    {
        /// <summary>
        /// Localised display names keyed by culture name; OleDbFileTypeInfo.Name reads them,
        /// falling back from the full culture to the language and then to 'en'.
        /// </summary>
        public Dictionary<string, string> Names
        {
            get
            {
                return _names;
            }
        }

        public string Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// When true, the type is opened without a provider through the FileName keyword, and its
        /// own Extensions are used.
        /// </summary>
        public bool IsProviderIndependent
        {
            get
            {
                return _isProviderIndependent;
            }
        }

        /// <summary>
        /// When true, each table is a separate file in a directory, and that directory serves as
        /// the Data Source.
        /// </summary>
        public bool IsOneTablePerFile
        {
            get
            {
                return _isOneTablePerFile;
            }
        }

        public IEnumerable<string> Extensions
        {
            get
            {
                return _extensions;
            }
        }

        private readonly string _id;
        private readonly bool _isProviderIndependent;
        private readonly bool _isOneTablePerFile;
        private readonly IEnumerable<string> _extensions;
        private readonly Dictionary<string, string> _names;

        public OleDbFileType(string id, bool isProviderIndependent, IEnumerable<string> extensions, Dictionary<string, string> names, bool isOneTablePerFile)
        {
            _id = id;
            _isProviderIndependent = isProviderIndependent;
            _extensions = extensions;
            _names = names;
            _isOneTablePerFile = isOneTablePerFile;
        }
    }

    /// <summary>
    /// Information about an OleDb providers data file type and information related to the OleDbFileType
    /// </summary>
    public class OleDbFileTypeInfo
    {
        public string Id
        {
            get
            {
                return _fileType.Id;
            }
        }

        public OleDbFileType FileType
        {
            get
            {
                return _fileType;
            }
        }

        public OleDbProvider Provider
        {
            get
            {
                return _provider;
            }
        }

        /// <summary>
        /// Get the name for current culture
        /// </summary>
        public string Name
        {
            get
            {
                string name;
                // The lookup tries 'fr-CA', then 'fr', then 'en', and returns an empty string if
                // none of them is found.
                string currCulture = System.Globalization.CultureInfo.CurrentCulture.Name;

                if (_fileType.Names.TryGetValue(currCulture, out name))
                {
                    return name;
                }

                int pos = currCulture.IndexOf('-');
                if (pos >= 0)
                {
                    currCulture = currCulture.Substring(0, pos);
                }

                if (_fileType.Names.TryGetValue(currCulture, out name))
                {
                    return name;
                }

                currCulture = "en";
                if (_fileType.Names.TryGetValue(currCulture, out name))
                {
                    return name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Get all the extensions for this file type
        /// </summary>
        public IEnumerable<string> Extensions
        {
            get
            {
                // Provider-independent types list their own extensions. All others list those of
                // the provider file type found in the constructor, which is null when no provider
                // was given.
                if (_fileType.IsProviderIndependent)
                {
                    return _fileType.Extensions;
                }
                else
                {
                    return _providerFileType.Extensions;
                }
            }
        }      

        private readonly OleDbFileType _fileType;
        private readonly OleDbProvider _provider;
        private readonly OleDbProviderFileType _providerFileType;

        public OleDbFileTypeInfo(OleDbFileType fileType, OleDbProvider provider)
        {
            _fileType = fileType;
            _provider = provider;

            if (_provider != null)
            {
                // First throws when the provider has no file type with this Id. With a null
                // provider the field stays null, which only provider-independent types can
                // tolerate.
                _providerFileType = _provider.FileTypes.First(ft => ft.Id == _fileType.Id);
            }
        }
    }

    /// <summary>
    /// Knowledge about an OleDb file type
    /// </summary>
    public class OleDbProviderFileType
    {
        /// <summary>
        /// Plain holder whose dictionary maps normalised extensions, with '' as a default key, to
        /// Extended Properties text.
        /// </summary>
        public OleDbProviderFileType(string id, IEnumerable<string> extensions, bool isHeaderSupported, Dictionary<string, string> extendedPropertiesPerExtension)
        {
            _id = id;
            _extensions = extensions;
            _isHeaderSupported = isHeaderSupported;
            _extendedPropertiesPerExtension = extendedPropertiesPerExtension;
        }

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public IEnumerable<string> Extensions
        {
            get
            {
                return _extensions;
            }
        }

        public bool IsHeaderSupported
        {
            get
            {
                return _isHeaderSupported;
            }
        }

        public Dictionary<string, string> ExtendedPropertiesPerExtension
        {
            get
            {
                return _extendedPropertiesPerExtension;
            }
        }

        private readonly string _id;
        private readonly IEnumerable<string> _extensions;
        private readonly bool _isHeaderSupported;
        private readonly Dictionary<string, string> _extendedPropertiesPerExtension;
    }

    public class OleDbProvider
    {
        public OleDbProvider(string name, IEnumerable<OleDbProviderFileType> fileTypes)
        {
            _name = name;
            _fileTypes = fileTypes;
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public IEnumerable<OleDbProviderFileType> FileTypes
        {
            get
            {
                return _fileTypes;
            }
        }

        /// <summary>
        /// Returns null when no file type has the given Id, unlike the First call in
        /// OleDbFileTypeInfo.
        /// </summary>
        public OleDbProviderFileType GetFileTypeById(string Id)
        {
            return _fileTypes.FirstOrDefault(ft => ft.Id == Id);
        }      

        private readonly string _name;
        private readonly IEnumerable<OleDbProviderFileType> _fileTypes;
    }

    public static class OleExtensions
    {
        /// <summary>
        /// Builds a copy that keeps the names of the source columns except those of type Byte[].
        /// Each cell holds the ToString text of the source value, so DBNull becomes an empty
        /// string.
        /// </summary>
        public static DataTable ToDataTable(this System.Data.DataTable dt)
        {
            DataTable columnNameTable = new DataTable();
            foreach (var dtColumn in dt.Columns)
            {
                if ((dtColumn as System.Data.DataColumn).DataType.Name != "Byte[]")  //ignore byte types
                {
                    columnNameTable.Columns.Add(new DataColumn(((System.Data.DataColumn)dtColumn).ColumnName));
                }
            }

            foreach (var dtRow in dt.Rows)
            {
                var xrow = columnNameTable.NewRow();
                // Values are read by column name, which works because the copy's columns reuse the
                // source column names.
                foreach (DataColumn column in columnNameTable.Columns)
                {
                    xrow[column.ColumnName] = ((System.Data.DataRow)dtRow)[column.ColumnName].ToString();
                }
                columnNameTable.Rows.Add(xrow);
            }

            return columnNameTable;
        }
    }
}
