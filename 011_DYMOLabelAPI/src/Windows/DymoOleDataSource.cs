namespace DYMO.LabelAPI.Windows
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Data.OleDb;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;

	using DYMO.LabelAPI;
	using DYMO.LabelAPI.Resources.Localization;

	using Trace = System.Diagnostics.Trace;
	using DataColumn = System.Data.DataColumn;
	using DataRow = System.Data.DataRow;
	using DataTable = System.Data.DataTable;

	/// <summary>
	/// This class represent the actual data source
	/// </summary>
	[Serializable]
	public class DymoOleDataSource
	{
		/// <summary>
		/// The ole db settings.
		/// </summary>
		private DYMO_OleDbSettings _oleDBSettings;

		/// <summary>
		/// The name.
		/// </summary>
		private string _name;

		/// <summary>
		/// The provider name.
		/// </summary>
		private string _providerName;

		/// <summary>
		/// The connection string.
		/// </summary>
		private string _connectionString;

		/// <summary>
		/// The table name.
		/// </summary>
		private string _tableName;

		/// <summary>
		/// The data file name.
		/// </summary>
		private string _dataFileName;

		/// <summary>
		/// The is first line header.
		/// </summary>
		private bool _isFirstLineHeader;

		/// <summary>
		/// The _max rows.
		/// </summary>
		private int _maxRows;
		
		/// <summary>
		/// The _is maximum supported record exceeded.
		/// </summary>
		private bool _isMaximumSupportedRecordExceeded;

		/// <summary>
		/// Gets the max rows.
		/// </summary>
		public int MaximumSupportedRecords
		{
			get
			{
				return this._maxRows;
			}
		}

		/// <summary>
		/// Gets a value indicating whether is maximum supported record exceeded.
		/// </summary>
		public bool IsMaximumSupportedRecordExceeded
		{
			get { return this._isMaximumSupportedRecordExceeded; }
		}

		/// <summary>
		/// The label file name.
		/// </summary>
		private string _labelFileName = DymoOleDataSource.DefaultFileName;

		/// <summary>
		/// DefaultColumnName for generic columns in the output data source
		/// </summary>
		private string _defaultColumnName = "";

		/// <summary>
		/// Initializes a new instance of the <see cref="DymoOleDataSource"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="dataFileName">The data File Name.</param>
		/// <param name="tableName">The table Name.</param>
		/// <param name="isFirstLineHeader">The is First Line Header.</param>
		/// <param name="maxRows">
		/// The maximum number of rows that will be read from the data source.
		/// </param>
		public DymoOleDataSource(
			string name, string dataFileName, string tableName, bool isFirstLineHeader = false, int maxRows = 600)
		{
			// Settings are the shared static instance, so every data source sees the same provider
			// and file-type lists. The connection string is built last because it depends on the
			// file name, and it is empty when the extension is not among the available types.
			this._oleDBSettings = DYMO_OleDbSettings.Default;

			this.Name = name;
			this._providerName = DYMO_OleDbSettings.GetOleDbProviderName();
			this._maxRows = maxRows;
			this._tableName = tableName;
			this._dataFileName = dataFileName;
			this._isFirstLineHeader = isFirstLineHeader;
			this._connectionString = this._oleDBSettings.GetConnectionString(this._dataFileName, isFirstLineHeader);
		}

		/// <summary>
		/// This function compares two object for equality (required for updating default source)
		/// </summary>
		/// <param name="obj">Object to compare against</param>
		/// <returns>true, if objects are equal</returns>
		public override bool Equals(object obj)
		{
			bool result = false;
			DymoOleDataSource item = obj as DymoOleDataSource;
			// Equality uses only the name and connection string. The table name and row limit are
			// not compared.
			if (item != null && this.Name.Equals(item.Name) && this._connectionString.Equals(item._connectionString))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Returns hashcode of the object
		/// </summary>
		/// <returns>The hash code</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DymoOleDataSource"/> class.
		/// </summary>
		private DymoOleDataSource()
		{
			this._oleDBSettings = DYMO_OleDbSettings.Default;
			this._providerName = DYMO_OleDbSettings.GetOleDbProviderName();
		}

		/// <summary>
		/// The clone.
		/// </summary>
		/// <returns>
		/// The Data Source
		/// </returns>
		public DymoOleDataSource Clone()
		{
			return new DymoOleDataSource(this.Name, this._dataFileName, this._tableName, this._isFirstLineHeader, this._maxRows)
			{
			                     LabelFileName = this._labelFileName
			};
		}
		
		/// <summary>
		/// Gets tables names for available data source documents
		/// </summary>
		/// <returns>Table names</returns>
		public List<string> TableNames()
		{
			return this._oleDBSettings.GetTableNames(this._dataFileName);
		}

		#region Properties

		/// <summary>
		/// Gets or sets Data source name. Used in GUI, label objects.
		/// </summary>
		public string Name
		{
			get
			{
				return this._name;
			}
			
			set
			{
				this._name = value;
				if (this._name.Length > 100)
				{
					this._name = this._name.Substring(0, 99);
				}
			}
		}

		/// <summary>
		/// Gets or sets ADO.NET provider name
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ProviderName
		{
			get
			{
				return this._providerName;
			}
			
			private set
			{
				this._providerName = value;
			}
		}
		
		/// <summary>
		/// Gets or sets Label file name
		/// </summary>
		public string LabelFileName
		{
			get
			{
				return this._labelFileName;
			}
			set
			{
				this._labelFileName = value;
			}
		}

		/// <summary>
		/// Gets the data file name.
		/// </summary>
		/// <returns>The data file name.</returns>
		public string GetDataFileName()
		{
			return this._dataFileName;
		}

		/// <summary>
		/// Gets or sets file name (with full path)
		/// </summary>
		public string DataFileName
		{
			get
			{
				return this._dataFileName;
			}
			set 
			{
				this._dataFileName = value;
			}
		}

		/// <summary>
		/// Gets or sets table name
		/// </summary>
		public string TableName
		{
			get
			{
				return this._tableName;
			}
			set
			{
				this._tableName = value;
			}
		}

		/// <summary>
		/// Gets or sets database connection string
		/// </summary>
		public string ConnectionString
		{
			get
			{
				return this._connectionString;
			}
			set
			{
				this._connectionString = value;
			}
		}

		/// <summary>
		/// Gets or sets Returns colulm name for columns added by the engine.
		/// </summary>
		public string DefaultColumnName
		{
			get
			{
				// A null or empty override falls back to the localized default column label.
				if (this._defaultColumnName != null && this._defaultColumnName != "")
				{
					return this._defaultColumnName;
				}
				return DataLoc.Column ;
			}
		
			set
			{
				this._defaultColumnName = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether is header line supported.
		/// </summary>
		public bool IsHeaderLineSupported
		{
			get
			{
				string extension = Path.GetExtension(this._dataFileName);
				return this._oleDBSettings.IsHeaderLineSupported(extension);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the first line of
		/// the data source should be presented by the user as the name
		/// of the columns.
		/// </summary>
		public bool IsFirstLineHeader
		{
			get
			{
				return this._isFirstLineHeader;
			}

			set
			{
				this._isFirstLineHeader = value;
						// Changing the header flag rebuilds the connection string from the current
						// data file, replacing any value assigned through ConnectionString.
						this._connectionString = this._oleDBSettings.GetConnectionString(this._dataFileName, value);
			}
		}

		/// <summary>
		/// The file type.
		/// </summary>
		public string FileType
		{
			get
			{
				// The file's extension must match an available file type; otherwise the lookup
				// returns null and reading Id fails.
				string fileExtension = this._oleDBSettings.FileExtensionToOleDbExtension(Path.GetExtension(this._dataFileName));
				OleDbFileTypeInfo fileTypeInfo = this._oleDBSettings.GetFileTypeByExtension(fileExtension);
				return fileTypeInfo.FileType.Id;
			}
		}
		
		/// <summary>
		/// The is empty.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsEmpty
		{
			get
			{
				bool result = false;

				// Each read loads the source again, up to the row limit.
				DataTable sourceData = this.GetSourceDataTable();
				if (sourceData == null)
				{
					result = true;
				}
				else if (sourceData.Rows.Count == 0)
				{
					result = true;
				}
				else
				{
					bool isEmptyCell = true;

					foreach (DataRow row in sourceData.Rows)
					{
						foreach (object cell in row.ItemArray)
						{
							// The source counts as empty when it is null, has no rows, or every
							// cell is null or has empty text.
							if (cell != null && !string.IsNullOrEmpty(cell.ToString()))
							{
								isEmptyCell = false;
								break;
							}
						}
					}

					result = isEmptyCell;
				}

				return result;
			}
		}

		#endregion Properties

		/// <summary>
		/// This function returns data table containing actual data
		/// (or schema, if no data is provided)
		/// </summary>
		/// <returns>Source Data Table</returns>
		public DataTable GetSourceDataTable()
		{
			System.Diagnostics.Trace.WriteLine(String.Format("DymoOleDataSource.GetSourceDataTable connection={0}", this._connectionString));

			bool hasHeaderLine;

			// Text sources are read directly from the file and skip the provider query below.
			if (this.IsOleDbTextDataSource(out hasHeaderLine))
			{
				return this.GetSourceDataTable_OleDbText(hasHeaderLine);
			}

			if (this._tableName == null || this._tableName.Trim().Length == 0 )
			{
				return null;	// no active source
			}

			DbProviderFactory factory = DbProviderFactories.GetFactory(this._providerName);

			using (DbConnection connection = factory.CreateConnection())
			{
				// With a header line, the provider is told there is none, so the header row
				// arrives as data. Its cells are used to rename the columns below, and then the
				// row is removed.
				connection.ConnectionString = this.IsFirstLineHeader ?
					this._connectionString.Replace("HDR=Yes", "HDR=No") : this._connectionString;

				try
				{
					// A .udl file carries its own connection details. Any other source must exist
					// as a file before opening.
					if (this.DataFileName.EndsWith(".udl", StringComparison.CurrentCultureIgnoreCase) || File.Exists(connection.DataSource))
					{
						connection.Open();
					}
					else
					{
						return null;
					}
				}
				catch (InvalidOperationException)
				{
					return null;
				}

				DbCommand command = connection.CreateCommand();

				// only table direct supported
				command.CommandType = CommandType.TableDirect;
				// With TableDirect, the table name is passed to the provider as the command text,
				// with no SELECT statement.
				command.CommandText = this._tableName;

				DbDataAdapter adapter = factory.CreateDataAdapter();
				adapter.SelectCommand = command;

				DataTable sourceData = new DataTable();

				// Columns come from the source schema first so their types and constraints can be
				// relaxed before any row is loaded.
				adapter.FillSchema(sourceData, SchemaType.Source);

				// remove primary keys
				sourceData.PrimaryKey = null;
				foreach (DataColumn column in sourceData.Columns)
				{
					// Non-binary columns become strings so the header row and mixed cell values
					// fit one column type. DataColumn.DataType cannot change once the table holds
					// rows, so this has to happen before Fill.
					if (column.DataType.Name != "Byte[]")
					{
						column.DataType = typeof(string);
					}

					column.Unique = false;
					column.AllowDBNull = true;
					column.ReadOnly = false;
					column.Table.PrimaryKey = null;
					column.AutoIncrement = false;
				}

				// Fill returns the number of rows added. Reaching exactly the limit also sets the
				// flag. With a header line, the header row counts toward the limit, so 600 fetched
				// rows give 599 data rows.
				this._isMaximumSupportedRecordExceeded = adapter.Fill(0, this._maxRows, sourceData) >= this._maxRows;
				
				if (this.IsFirstLineHeader && sourceData.Rows.Count > 0)
				{
					for (int i = 0; i < sourceData.Rows[0].ItemArray.Count(); i++)
					{
						if (sourceData.Rows[0][i] != null && !string.IsNullOrEmpty(sourceData.Rows[0][i].ToString()))
						{
							string headerName = sourceData.Rows[0][i].ToString();
							if (sourceData.Columns.Contains(headerName))
							{
								// This counts every column name containing the header text, not
								// just exact matches. If "Name" is the only such column, the new
								// column becomes "Name_1".
								int count = sourceData.Columns.Cast<DataColumn>().Select(x => x.ColumnName).Where(w => w.Contains(headerName)).Count();
								headerName = string.Format("{0}_{1}", headerName, count);
							}
							
							sourceData.Columns[i].ColumnName = headerName;
						}
					}

					// The header row is removed only after its cells have named the columns.
					sourceData.Rows.RemoveAt(0);
				}


				foreach (DataColumn col in sourceData.Columns)
				{
					string newName = col.ColumnName;
					int index;
					// Names such as "F3" (an F followed by a number) are renamed to the default
					// column name plus that number. This runs after header renaming, so a header
					// cell that reads "F2" is renamed as well.
					if (newName.Length >= 2 && newName[0] == 'F' && int.TryParse(newName.Substring(1), out index))
					{
						string prefix = this.DefaultColumnName;
						col.Caption = string.Format("{0}{1}", prefix, index);
						col.ColumnName = col.Caption;
					}
				}

				// remove primary keys
				sourceData.PrimaryKey = null;

				return sourceData;
			}
		}

		private DataTable GetSourceDataTable_OleDbText(bool hasHeaderLine)
		{
			// With no table name, the result is an empty table with no columns. A missing file
			// gives null instead.
			DataTable sourceData = new DataTable {TableName = this._tableName};

			if (this._tableName == null)
			{
				return sourceData;
			}

			if (!File.Exists(this.GetOleDbTextFileName()))
			{
				return null;
			}

			List<List<string>> data;
			using (CsvReader reader = new CsvReader(this.GetOleDbTextFileName(), null, (char)0))
			{
				data = reader.Read();
			}

			if (data.Count == 0)
			{
				return sourceData;
			}

			// Data is known to be non-empty here, so Max has at least one row.
			int maxColCount = data.Max(r => r.Count);
			if (maxColCount == 0)
			{
				return sourceData;
			}

			string defaultColumnName = this.DefaultColumnName;

			if (hasHeaderLine)
			{
				foreach (string header in data[0])
				{
					if (sourceData.Columns.Contains(header))
					{
						// Same naming rule as the provider path: the suffix is the count of
						// existing names containing the header.
						int count = sourceData.Columns.Cast<DataColumn>().Select(x => x.ColumnName).Where(w => w.Contains(header)).Count();
						sourceData.Columns.Add(CreateOldDBTextDataColumn(string.Format("{0}_{1}", header, count)));
					}
					else
					{
						sourceData.Columns.Add(CreateOldDBTextDataColumn(header));
					}
				}

				// Rows wider than the header line get extra columns named with the default name
				// and the 1-based column position.
				for (int c = data[0].Count; c < maxColCount; c++)
				{
					sourceData.Columns.Add(CreateOldDBTextDataColumn(
						string.Format("{0}{1}", defaultColumnName, c + 1), 
						string.Format("{0}{1}", defaultColumnName, c + 1)));
				}
			}
			else
			{
				for (int c = 0; c < maxColCount; c++)
				{
					sourceData.Columns.Add(CreateOldDBTextDataColumn(
						string.Format("{0}{1}", defaultColumnName, c + 1), 
						string.Format("{0}{1}", defaultColumnName, c + 1)));
				}
			}

			int firstRowIndex = 0;
			if (hasHeaderLine)
			{
				firstRowIndex = 1;
			}

			// The header row counts toward the row limit here too. The flag tells that rows were
			// left out.
			this._isMaximumSupportedRecordExceeded = data.Count > this._maxRows;
			for (int r = firstRowIndex; r < Math.Min(data.Count, this._maxRows); ++r)
			{
				DataRow row = sourceData.NewRow();
				// Every row fits, because the column count equals the widest row. Cells a shorter
				// row lacks keep the empty-string default.
				for (int i = data[r].Count, c = 0; c < i; ++c)
				{
					row[c] = data[r][c];
				}

				sourceData.Rows.Add(row);
			}

			return sourceData;
		}

		private string GetOleDbTextFileName()
		{
			OleDbConnectionStringBuilder connectionStringBuilder = new OleDbConnectionStringBuilder(this._connectionString);
			// The text provider names tables with '#' in place of '.'. For example, "data#csv"
			// becomes "data.csv" under the Data Source directory.
			return Path.Combine(connectionStringBuilder.DataSource, this._tableName.Replace("#", "."));
		}

		private static DataColumn CreateOldDBTextDataColumn(string columnName)
		{
			return CreateOldDBTextDataColumn(columnName, columnName);
		}

		/// <summary>
		/// A source counts as text only when the provider is OleDb and Extended Properties starts
		/// with TEXT. The header is detected only when YES follows "HDR=" directly. For example,
		/// "TEXT;HDR=YES" gives true with a header.
		/// </summary>
		private bool IsOleDbTextDataSource(out bool hasHeaderLine)
		{
			hasHeaderLine = false;

			if (this._providerName != OleDbUtils.GetOleDbProviderName())
			{
				return false;
			}

			OleDbConnectionStringBuilder connectionStringBuilder = new OleDbConnectionStringBuilder(this._connectionString);

			if (!connectionStringBuilder.ContainsKey("Extended Properties"))
			{
				return false;
			}

			string extendedProperties = connectionStringBuilder["Extended Properties"].ToString().ToUpper();

			int hdrIndex = extendedProperties.IndexOf("HDR=");
			// Because TEXT must sit at index 0, a valid HDR entry is always past index 0.
			if (hdrIndex > 0)
			{
				int yesIndex = extendedProperties.IndexOf("YES", hdrIndex + "HDR=".Length);

				hasHeaderLine = yesIndex == hdrIndex + "HDR=".Length;
			}

			return extendedProperties.IndexOf("TEXT") == 0;
		}

		private static DataColumn CreateOldDBTextDataColumn(string columnName, string caption)
		{
			// Names are trimmed, and cells never hold DBNull: unset cells default to an empty
			// string.
			return new DataColumn(columnName.Trim(), typeof(string))
			{
				                       DefaultValue = string.Empty,
				                       AllowDBNull = false,
				                       Caption = caption
			};
		}

		public static string DefaultFileName = "Default";
	}
}
