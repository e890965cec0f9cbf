/*
 * Describes a label data source backed by a file and loads its records into a DataTable whose
 * columns all hold strings, capped at a maximum row count. Text files whose connection string has
 * TEXT extended properties are read with a CSV reader; other sources are opened through the
 * configured provider and read as a whole table. The connection string is derived from the file
 * name and the header flag, so it is rebuilt whenever IsFirstLineHeader is set. Each load records
 * whether the row limit was hit. Two sources are equal when their names and connection strings
 * match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Resources.LocalizationResources;

namespace DYMO.WPFCommon.DataSourceClasses
{
	[Serializable]
	public class DymoOleDataSource
	{
		private DYMO_OleDbSettings _oleDBSettings;

		private string _name, _providerName, _connectionString, _tableName, _dataFileName;

		private bool _isFirstLineHeader;

		private DataMappingListCollection _dataMappings;

		private DataMapping _fileNameDataMapping;

		/// <summary>
		/// The static DefaultFileName is read when each instance is created, so a later change to
		/// it affects only new instances.
		/// </summary>
		private string _labelFileName = DefaultFileName;

		static public string DefaultFileName = "Default";

		private string _defaultColumnName = "";

		/// <summary>
		/// Upper bound on records read per load; the constructor defaults it to 600.
		/// </summary>
		private int _maxRows;

		/// <summary>
		/// Overwritten by each load on either path, so it describes only the most recent read.
		/// </summary>
		private bool _isMaximumSupportedRecordExceeded;

		public int MaximumSupportedRecords
		{
			get { return _maxRows; }
		}

		public bool IsMaximumSupportedRecordExceeded
		{
			get { return _isMaximumSupportedRecordExceeded; }
		}

		public DymoOleDataSource(string name, string dataFileName, string tableName, DataMappingListCollection dataMappings, bool isFirstLineHeader = false, int maxRows = 600)
		{
			_oleDBSettings = DYMO_OleDbSettings.Default;

			Name = name;
			_providerName = DYMO_OleDbSettings.GetOleDbProviderName();
			_dataMappings = dataMappings;
			_fileNameDataMapping = new DataMapping();
			_maxRows = maxRows;

			// A null mapping collection becomes an empty one, so DataMappings is not null after
			// this constructor.
			if (_dataMappings == null)
				_dataMappings = new DataMappingListCollection();

			_tableName = tableName;
			_dataFileName = dataFileName;
			_isFirstLineHeader = isFirstLineHeader;
			// Built once here; the DataFileName and TableName setters do not rebuild it.
			_connectionString = _oleDBSettings.GetConnectionString(_dataFileName, isFirstLineHeader);
		}

		public override bool Equals(object obj)
		{
			bool isEqual = false;

			DymoOleDataSource sourceB = obj as DymoOleDataSource;
			// Only the name and connection string are compared; table, mappings and label file
			// name play no part.
			if (sourceB != null && Name.Equals(sourceB.Name) && _connectionString.Equals(sourceB._connectionString))
				isEqual = true;

			return isEqual;
		}

		// ReSharper disable once BaseObjectGetHashCodeCallInGetHashCode
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Leaves the name, file, table, mappings and connection string unset, so they must be
		/// assigned through the properties before any data is read.
		/// </summary>
		private DymoOleDataSource()
		{
			_oleDBSettings = DYMO_OleDbSettings.Default;
			_fileNameDataMapping = new DataMapping();
			_providerName = DYMO_OleDbSettings.GetOleDbProviderName();
		}

		public DymoOleDataSource Clone()
		{
			DymoOleDataSource result = null;

			// The clone gets the constructor's default row limit, and it shares the mapping
			// collection and file-name mapping objects with this instance.
			result = new DymoOleDataSource(Name, _dataFileName, _tableName, _dataMappings, _isFirstLineHeader);
			result.LabelFileName = _labelFileName;
			result._fileNameDataMapping = _fileNameDataMapping;

			return result;
		}



		public List<String> TableNames()
		{
			return _oleDBSettings.GetTableNames(_dataFileName);
		}

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				// A 150-character name is cut to its first 99 characters; a name of exactly 100 is
				// kept whole.
				if (_name.Length > 100)
					_name = _name.Substring(0, 99);
			}
		}

		[XmlIgnore]
		public string ProviderName
		{
			get { return _providerName; }

			private set { _providerName = value; }
		}

		public string LabelFileName
		{
			get { return _labelFileName; }
			set { _labelFileName = value; }
		}

		public string GetDataFileName()
		{
			return _dataFileName;
		}

		/// <summary>
		/// Changing the file here does not update ConnectionString; only the constructor and
		/// IsFirstLineHeader derive it.
		/// </summary>
		public string DataFileName
		{
			get { return _dataFileName; }
			set { _dataFileName = value; }
		}

		public String TableName
		{
			get { return _tableName; }
			set { _tableName = value; }
		}

		public String ConnectionString
		{
			get { return _connectionString; }
			set { _connectionString = value; }
		}

		public String DefaultColumnName
		{
			get
			{
				if (_defaultColumnName != null && _defaultColumnName != "")
					return _defaultColumnName;
				// An empty or null value falls back to the localized default prefix.
				return DataSourceLoc.DataSource_DefaultColumnCaptionPrefix;
			}

			set { _defaultColumnName = value; }
		}

		public bool IsHeaderLineSupported
		{
			get
			{
				// Path.GetExtension includes the leading dot, as in ".csv".
				var ext = Path.GetExtension(_dataFileName);
				return _oleDBSettings.IsHeaderLineSupported(ext);
			}
		}

		public bool IsFirstLineHeader
		{
			get { return _isFirstLineHeader; }
			set
			{
				_isFirstLineHeader = value;
				_connectionString = _oleDBSettings.GetConnectionString(_dataFileName, value);
			}
		}

		public string FileType
		{
			get
			{
				// The file extension is first mapped to its OLE DB extension, then the matching
				// file type supplies the id.
				var oleDbExtension = _oleDBSettings.FileExtensionToOleDbExtension(Path.GetExtension(_dataFileName));
				return _oleDBSettings.GetFileTypeByExtension(oleDbExtension).FileType.Id;
			}
		}


		[XmlIgnore]
		public bool IsEmpty
		{
			get
			{
				bool result = false;

				// Loads the whole table on every read, so a file in use or one that cannot be
				// opened counts as empty.
				DataTable sourceDataTable = GetSourceDataTable();

				if (sourceDataTable == null)
				{
					result = true;
				}
				else if (sourceDataTable.Rows.Count == 0)
				{
					result = true;
				}
				else
				{
					bool isEmpty = true;

					// A source is non-empty as soon as any field in any row has text; all-blank
					// rows still count as empty.
					foreach (DataRow sourceRecord in sourceDataTable.Rows)
					{
						foreach (object value in sourceRecord.ItemArray)
						{
							if (value != null)
							{
								if (!String.IsNullOrEmpty(value.ToString()))
								{
									isEmpty = false;
									break;
								}
							}
						}
					}

					result = isEmpty;
				}

				return result;
			}
		}

		#region Data Mapping
		public DataMappingListCollection DataMappings
		{
			get { return _dataMappings; }
			set { _dataMappings = value; }
		}
		#endregion

		[XmlElement(ElementName = "DataMapping")]
		public DataMapping FileNameDataMapping
		{
			get { return _fileNameDataMapping; }
			set { _fileNameDataMapping = value; }
		}
		public DataTable GetSourceDataTable()
		{
			// A file reported as in use yields null instead of an error.
			if (DataFileName.IsFileInUse())
				return null;

			Trace.WriteLine(string.Format("DymoOleDataSource.GetSourceDataTable dataFile={0}", _dataFileName));

			bool bHasHeaderLine;
			// Text sources are handled before the table-name check, with the header flag parsed
			// from the connection string.
			if (IsOleDbTextDataSource(out bHasHeaderLine))
				return GetSourceDataTable_OleDbText(bHasHeaderLine);

			if (_tableName == null || _tableName.Trim().Length == 0)
				return null;

			// Create the DbProviderFactory and DbConnection.
			DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);

			// Creating a new DbConnection in a using block, ensures that it is disposed when the end of life.
			using (DbConnection connection = factory.CreateConnection())
			{
				// Create a new connection
				connection.ConnectionString = _connectionString;
				// open the connection
				try
				{
					// udl files don't point to a data file of their own, so the file check is skipped for them
					if (!DataFileName.EndsWith(".udl", StringComparison.CurrentCultureIgnoreCase))
					{
						// file existence check for databases
						if (!File.Exists(connection.DataSource))
							return null;
					}

					connection.Open();
				}
				// in case of failed connection - will not load table's columns
				catch (InvalidOperationException)
				{
					return null;
				}
				catch (DbException)
				{
					return null;
				}

				// create dataadapter for all records
				DbCommand command = connection.CreateCommand();
				// TableDirect makes the command text the name of the table to read in full.
				command.CommandType = CommandType.TableDirect;
				command.CommandText = _tableName;

				DbDataAdapter adapterFill = factory.CreateDataAdapter();
				adapterFill.SelectCommand = command;


				DataTable result = new DataTable();
				// The schema is loaded before filling so each column can be loosened to a
				// nullable, non-unique string column; provider types and keys then no longer apply
				// to the values filled in.
				adapterFill.FillSchema(result, SchemaType.Source);
				result.PrimaryKey = null;

				foreach (DataColumn table in result.Columns)
				{
					table.DataType = typeof(String);
					table.Unique = false;
					table.AllowDBNull = true;
					table.ReadOnly = false;
					table.Table.PrimaryKey = null;
					table.AutoIncrement = false;
				}

				// Reads at most _maxRows records from the start; with a limit of 600, a table of
				// exactly 600 records also sets the flag.
				_isMaximumSupportedRecordExceeded = adapterFill.Fill(0, _maxRows, result) >= _maxRows;

				// Provider-generated names such as F3 are renamed to the default prefix plus the
				// number, so F3 becomes prefix3; names like "F" or "Fx" are left alone.
				foreach (DataColumn table in result.Columns)
				{
					string s = table.ColumnName;
					if (s.Length >= 2)
					{
						char firstChar = s[0];
						if (firstChar == 'F')
						{
							string end = s.Substring(1);
							int ni;
							if (int.TryParse(end, out ni))
							{
								string name = DefaultColumnName;
								table.Caption = String.Format("{0}{1}", name, ni);
								table.ColumnName = table.Caption;
							}
						}
					}
				}

				result.PrimaryKey = null;
				return result;
			}
		}

		/// <summary>
		/// Header row duplicates get a numeric suffix such as "_1"; columns beyond the header get default
		/// names numbered from 1.
		/// </summary>
		private DataTable GetSourceDataTable_OleDbText(bool hasHeaderLine)
		{
			// A null table name yields an empty table, while a missing file below yields null.
			DataTable result = new DataTable(_tableName);

			if (_tableName == null)
				return result;

			if (!File.Exists(GetOleDbTextFileName()))
				return null;
			List<List<String>> csvReader;
			using (var reader = new CsvReader(GetOleDbTextFileName(), null, '\0'))
				csvReader = reader.Read();

			if (csvReader.Count == 0)
				return result;
			// The widest row sets the column count, so ragged rows still fit.
			int maxCount = csvReader.Max(r => r.Count);

			if (maxCount == 0)
				return result;

			string defaultColumnName = DefaultColumnName;


			//create data colums for table
			if (hasHeaderLine)
			{
				foreach (String column in csvReader[0])
				{
					// Repeated headers get the first free suffix: a header "A,A,A" gives columns
					// A, A_1 and A_2.
					if (result.Columns.Contains(column))
					{
						int suffix = 1;
						while (result.Columns.Contains(column + "_" + suffix))
							suffix++;
						result.Columns.Add(CreateOldDBTextDataColumn(column + "_" + suffix));
					}
					else
						result.Columns.Add(CreateOldDBTextDataColumn(column));
				}

				// Columns past the header are numbered by position: a two-field header with rows
				// four fields wide adds prefix3 and prefix4.
				for (int i = csvReader[0].Count; i < maxCount; i++)
					result.Columns.Add(CreateOldDBTextDataColumn(String.Format("{0}{1}", defaultColumnName, i + 1), String.Format("{0}{1}", defaultColumnName, (i + 1))));
			}
			else
			{
				for (int i = 0; i < maxCount; i++)
					result.Columns.Add(CreateOldDBTextDataColumn(String.Format("{0}{1}", defaultColumnName, i + 1), String.Format("{0}{1}", defaultColumnName, (i + 1))));
			}

			int index = 0;

			if (hasHeaderLine)
				index = 1;


			// The limit counts records only, as in the provider path, so a header line is read
			// besides them; the flag tells that records were left out.
			_isMaximumSupportedRecordExceeded = csvReader.Count - index > _maxRows;
			for (int j = index; j < Math.Min(csvReader.Count, index + _maxRows); j++)
			{
				DataRow addNewRow = result.NewRow();

				int iMax = csvReader[j].Count;
				// Fields missing from a short row keep the column default of an empty string.
				for (int i = 0; i < iMax; i++)
					addNewRow[i] = csvReader[j][i];

				result.Rows.Add(addNewRow);
			}

			return result;
		}

		private string GetOleDbTextFileName()
		{
			var csb = new System.Data.OleDb.OleDbConnectionStringBuilder(_connectionString);
			// The file lies in the connection's data source folder, and the table name's '#'
			// stands for '.', so "data#csv" becomes "data.csv".
			return Path.Combine(csb.DataSource, _tableName.Replace("#", "."));
		}

		static private DataColumn CreateOldDBTextDataColumn(string columnName)
		{
			return CreateOldDBTextDataColumn(columnName, columnName);
		}

		private bool IsOleDbTextDataSource(out bool hasHeaderLine)
		{
			hasHeaderLine = false;
			// Only the provider named by OleDbUtils is treated as a possible text source.
			if (_providerName != OleDbUtils.GetOleDbProviderName())
				return false;

			var csbuilder = new System.Data.OleDb.OleDbConnectionStringBuilder(_connectionString);
			if (!csbuilder.ContainsKey("Extended Properties"))
				return false;

			string sXtdProp = csbuilder["Extended Properties"].ToString().ToUpper();
			// HDR= must not start the properties, and the header flag is true only when YES
			// follows it directly: "TEXT;HDR=YES" gives true and "TEXT;HDR=NO" gives false.
			int hdrPos = sXtdProp.IndexOf("HDR=");
			if (hdrPos > 0)
			{
				var hdrYesPos = sXtdProp.IndexOf("YES", hdrPos + "HDR=".Length);
				hasHeaderLine = (hdrYesPos == hdrPos + "HDR=".Length);
			}

			// The source counts as text only when the extended properties begin with TEXT.
			return sXtdProp.IndexOf("TEXT") == 0;
		}

		static private DataColumn CreateOldDBTextDataColumn(string columnName, string caption)
		{
			// Names are trimmed, and fields are never null because the default is an empty string.
			return new DataColumn(columnName.Trim(),
			  typeof(String))
			{
				DefaultValue = string.Empty,
				AllowDBNull = false,
				Caption = caption
			};
		}

		/// <summary>
		/// Wraps the text-path table's default view as a sequence of text records.
		/// </summary>
		IEnumerable<ITextRecord> GetSourceData_OleDbText(bool hasHeaderLine)
		{
			DataTable table = GetSourceDataTable_OleDbText(hasHeaderLine);

			return new DataTableTextSet(table.DefaultView, null, null);
		}
	}
}
