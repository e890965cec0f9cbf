using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Data.OleDb;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.LabelAPI.Windows.Data
{
    ///<summary>
    /// Implementation of IImporter on Windows for accessing OleDB sourced connections.
    ///</summary>
    [DYMO.CrossPlatform.Common.ServiceLocator.DYMOExport(typeof(DYMO.LabelAPI.Interfaces.IDataImporter),true)]
    public class OleDBImporter : IDataImporter
    {
        /// <summary>
        /// Caps the rows read into the DataTable by GetDataTableFromFile; the header and table-name
        /// checks pass 600 instead.
        /// </summary>
        private const int MAX_ROWS = 1000;

        private DYMO_OleDbSettings _settings;
        private String[] _extensions;

        // lazy loading of the DYMO_OleDbSettings from the resource file
        private DYMO_OleDbSettings Settings
        {
            // The ??= pattern builds the settings once on first use and keeps that instance for
            // the life of the importer.
            get { return _settings = _settings ?? new DYMO_OleDbSettings(); }
        }

        ///<inheritdoc/>
        public string FilterString
        {
            get {return Settings.GetOpenFileDialogFilter();}
        }

        ///<inheritdoc/>
        public string[] SupportedExtensions
        {
            get 
            {
                // Cached after the first call, so changes to Settings.AvailableFileTypes after
                // that are not seen.
                if (_extensions == null) // don't grab extensions over and over
                {
                    var exts = new List<string>();
                    // Extensions from all file type groups are flattened in group order;
                    // duplicates across groups are kept.
                    foreach (var g in Settings.AvailableFileTypes)
                    {
                        exts.AddRange(g.Extensions);
                    }
                    _extensions = exts.ToArray();
                }
                return _extensions;
            }
        }

        ///<inheritdoc/>
        public bool GetIsHeaderLineSupported(string filename)
        {
            // Only the header capability is read here, so the row limit of 600 has no effect on
            // rows returned.
            DymoOleDataSource ds = new DymoOleDataSource("test", filename, String.Empty, false, 600);
            return ds.IsHeaderLineSupported;
        }

        ///<inheritdoc/>
        public bool FileCanBeOpened(string filename, out string errorString)
        {
            // Only IOException is turned into a false result; other exceptions, such as access
            // denied, reach the caller.
            try
            {
                // The stream is opened and closed at once; success means only that the file could
                // be opened for reading at that moment.
                using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    errorString = "";
                    return true; // could create a FileStream reading the file
                }
            }
            catch (IOException e)
            {
                errorString = e.Message;
                return false; // exception thrown opening the file for read
            }
        }

        /// <summary>
        /// Access a file for it's table names using only the default provider for the type of
        /// file.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>IEnummerable of String for table names</returns>
        public IEnumerable<String> GetTableNamesFromFile(String filename)
        {
            try
            {
                DymoOleDataSource dataSource = new DymoOleDataSource("test", filename, String.Empty, false, 600);

                var names = dataSource.TableNames();
                return names;
            }
            catch (OleDbException e) // due to .csv file extension not being recognized
            {
                DYMOLog.Error(e);
                // if it's the wrong file type, construct an informative exception
                var errType = e.ErrorCode == unchecked((int)0x80040E4D) ? DataException.EDataErrorType.MissingDriver : DataException.EDataErrorType.Invalid;
                throw new DataException(e.Message, errType);
            }
            catch (InvalidOperationException)
            {
                DYMOLog.Error(new Exception($"Illegal file opened for Data Import {filename}"));
                // Rethrown unchanged after logging, so callers see the original
                // InvalidOperationException, not a DataException.
                throw;
            }
        }

        ///<inheritdoc/>
        public DataTable GetDataTableFromFile(string filename, string table=null, bool useFirstRowAsHeaders = false)
        {
            DataTable result;
            try
            {
                // caller did not specify a file type, presume trouble
                DymoOleDataSource dataSource = new DymoOleDataSource("test", filename, String.Empty, false, MAX_ROWS);
                // May be set to null here; a null table is replaced below by the first name in the
                // file.
                dataSource.TableName = table; // choose a specific table from the excel spreadsheet


                if (table == null)
                {
                    // With no table given, the first table name the source reports is used.
                    var names = dataSource.TableNames();
                    if (names.Count > 0)
                    {
                        dataSource.TableName = names[0];
                    }
                    else // file empty
                    {
                        // A file with no tables gives an empty DataTable rather than an exception.
                        return new DataTable(); // shortcut return
                    }
                }

                // Set after the table is chosen and before reading, since it governs how the first
                // row is read.
                dataSource.IsFirstLineHeader = useFirstRowAsHeaders;

                result = dataSource.GetSourceDataTable().ToDataTable();
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                DYMOLog.Error(e);
                // Wrapped as a GenericError DataException so callers handle a single exception
                // type.
                throw new DataException(e.Message, DataException.EDataErrorType.Invalid);  // try renaming a column to empty string ""
            }
            catch (OleDbException e) // due to .csv file extension not being recognized
            {
                DYMOLog.Error(e);
                // if it's the wrong file type, construct an informative exception
                throw new DataException(e.Message, DataException.EDataErrorType.Invalid);
            }
            catch (IOException e)
            {
                DYMOLog.Error(e);
                throw new DataException(e.Message, DataException.EDataErrorType.Invalid);
            }

            return result;
        }

        /// <summary>
        /// Returns the first provider whose file types list the extension, or null when none match;
        /// providers are searched in settings order.
        /// </summary>
        private OleDbProvider GetProviderForExtension(string extension)
        {
            foreach (OleDbProvider p in Settings.Providers)
            {
                foreach (var ft in p.FileTypes)
                {
                    // Contains is an exact string match, so case and a leading dot must match the
                    // stored extensions.
                    if (ft.Extensions.Contains(extension)) return p;
                }
            }
            return null;
        }
    }
}
