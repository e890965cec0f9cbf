namespace DYMO.CALROREX
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DYMO.CALROREX.Runtime; // TextData
	using System.Diagnostics; // Trace
	using System.Data;
	using System.Data.Common; // DbConnection, DbCommand, DbDataAdapter
	using System.Xml;
	using System.Security.Cryptography;
	using DYMO.Common; // CsvReader
	using IO = global::System.IO; // Path
	using global::System.Data.OleDb;
	using DYMO.WPFCommon.DataSourceClasses;

	/// <summary>
	/// Implements primary <see cref="IDataSource"/> class.
	/// </summary>
	public class DataSource
		: IDataSource
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="DataSource"/>
		/// </summary>
		/// <param name="name">A user-friendly name for the data source group</param>
		/// <param name="providerName">The invariant name of the <see cref="DataSource" />'s provider</param>
		/// <param name="connectionString">a database connection string to use for this <see cref="DataSource" />'s <see cref="IDataSource.GetData()" /> method</param>
		/// <param name="tableName">a table name to use when fetching the data records for this <see cref="DataSource" /></param>
		/// <param name="dataMappings">a collection of <see cref="IDataMapping" /> instances specifying how individual label fields are fetched from the table</param>
		public DataSource(
			string name,
			string providerName,
			string connectionString,
			string tableName,
			IEnumerable<IDataMapping> dataMappings)
		{
			_name = name;
			_providerName = providerName;
			// The mappings are copied into a new list, so later changes to the caller's collection
			// do not reach this instance; a null collection becomes an empty list.
			_dataMappings = dataMappings != null ? new List<IDataMapping>(dataMappings) : new List<IDataMapping>();
			_tableName = tableName;
			_connectionString = connectionString;
		}

		/// <summary>
		/// Serializes this data source as XML to a string
		/// </summary>
		/// <param name="composer">An <see cref="XmlComposer"/> all below calls will be made with respect to when this method
		/// returns all modifications and additions done using composer will be commited to the data source.
		/// </param>
		public void Save(DYMO.CALROREX.Runtime.XmlComposer composer)
		{
			composer.Add(NameTag, _name);
			composer.Add(ProviderNameTag, _providerName);
			composer.Add(ConnectionStringTag, _connectionString);
			composer.Add(TableNameTag, _tableName);

			SaveDataMappings(composer, _dataMappings);
		}

		/// <summary>
		/// Each mapping is written as its own element under a single container, and
		/// LoadDataMappings reads back only elements of that name, so the two tag constants must
		/// stay in step.
		/// </summary>
		private static void SaveDataMappings(DYMO.CALROREX.Runtime.XmlComposer composer, List<IDataMapping> mappings)
		{
			XmlElement dataMappingsElement = composer.Add(DataMappingsTag);
			DYMO.CALROREX.Runtime.XmlComposer dataMappingsComposer = new DYMO.CALROREX.Runtime.XmlComposer(dataMappingsElement, composer);

			// The loop casts each entry to the concrete mapping type, so a list holding any other
			// IDataMapping implementation throws an InvalidCastException here.
			foreach (DataMapping dataMapping in mappings) {
				XmlElement dataMappingElement = dataMappingsComposer.Add(DataMappingTag);
				DYMO.CALROREX.Runtime.XmlComposer dataMappingComposer = new DYMO.CALROREX.Runtime.XmlComposer(dataMappingElement, dataMappingsComposer);

				SaveDataMapping(dataMappingComposer, dataMapping);
			}
		}

		/// <summary>
		/// The target field name is written first as a child element beside the items; the loader
		/// skips that element by name when it walks the child nodes.
		/// </summary>
		private static void SaveDataMapping(DYMO.CALROREX.Runtime.XmlComposer composer, IDataMapping mapping)
		{
			composer.Add(TargetFieldNameTag, mapping.TargetFieldName);

			SaveDataMappingItemVisitor visitor = new SaveDataMappingItemVisitor(composer);
			foreach (IDataMappingItem item in mapping.Items)
				item.Visit(visitor);
		}

		/// <summary>
		/// Writes each mapping item as one child element, in list order, so that loading rebuilds
		/// the items in the same order.
		/// </summary>
		private class SaveDataMappingItemVisitor : IDataMappingVisitor
		{
			private readonly DYMO.CALROREX.Runtime.XmlComposer _composer;

			public SaveDataMappingItemVisitor(DYMO.CALROREX.Runtime.XmlComposer composer)
			{
				_composer = composer;
			}

			public void VisitText(IDataMappingTextItem textItem)
			{
				XmlElement element = _composer.Add(DataMappingTextTag);
				DYMO.CALROREX.Runtime.XmlComposer itemComposer = new DYMO.CALROREX.Runtime.XmlComposer(element, _composer);

				// Styled text takes precedence over plain text. When neither is set, the element
				// is left empty and loads back as an item with empty text.
				if (textItem.Text.StyledText != null)
					itemComposer.Add(StyledTextTag, textItem.Text.StyledText, TextStyle.Compose);
				else if (!string.IsNullOrEmpty(textItem.Text.Text))
					itemComposer.Root.InnerText = textItem.Text.Text;
			}

			public void VisitNewLine(IDataMappingNewLineItem newLineItem)
			{
				XmlElement element = _composer.Add(DataMappingNewLineTag);
			}

			public void VisitField(IDataMappingFieldItem fieldItem)
			{
				XmlElement element = _composer.Add(DataMappingFieldTag);
				DYMO.CALROREX.Runtime.XmlComposer itemComposer = new DYMO.CALROREX.Runtime.XmlComposer(element, _composer);
				itemComposer.Add(FieldNameTag, fieldItem.FieldName);
				if (fieldItem.FieldStyle != null)
					TextStyle.Compose(fieldItem.FieldStyle, new DYMO.CALROREX.Runtime.XmlComposer(itemComposer.Add(TextStyleTag), itemComposer));
			}
		}

		/// <summary>
		/// Deserializes a new instance of <see cref="DataSource"/> from a string.
		/// </summary>
		/// <param name="retriever">An <see cref="XmlRetriever"/> all below calls will be made with respect to.
		/// </param>
		public DataSource(DYMO.CALROREX.Runtime.XmlRetriever retriever)
		{
			// Every base field is read with the same tags that Save writes, so any renamed tag
			// breaks files that were saved earlier.
			_name = retriever.AsString(NameTag);
			_providerName = retriever.AsString(ProviderNameTag);
			_tableName = retriever.AsString(TableNameTag);
			_connectionString = retriever.AsString(ConnectionStringTag);
			// If the mappings element is absent, the retriever root is null and LoadDataMappings
			// returns an empty list.
			_dataMappings = LoadDataMappings(new DYMO.CALROREX.Runtime.XmlRetriever(retriever.Root[DataMappingsTag], retriever));
		}

		private static List<IDataMapping> LoadDataMappings(DYMO.CALROREX.Runtime.XmlRetriever retriever)
		{
			List<IDataMapping> res = new List<IDataMapping>();
			if (retriever.Root != null) {
				foreach (XmlElement xmlDataMapping in retriever.Root.SelectNodes(DataMappingTag))
					res.Add(LoadDataMapping(new DYMO.CALROREX.Runtime.XmlRetriever(xmlDataMapping, retriever)));
			}
			return res;
		}

		private static IDataMapping LoadDataMapping(DYMO.CALROREX.Runtime.XmlRetriever retriever)
		{
			string targetFieldName = retriever.AsString(TargetFieldNameTag);
			List<IDataMappingItem> items = new List<IDataMappingItem>();
			// All child elements are visited, including the target field name element.
			// LoadDataMappingItem returns null for that element, and for unknown ones, so they are
			// dropped from the items.
			foreach (XmlNode node in retriever.Root.ChildNodes) {
				if (node is XmlElement) {
					XmlElement xmlItem = node as XmlElement;
					IDataMappingItem item = LoadDataMappingItem(new DYMO.CALROREX.Runtime.XmlRetriever(xmlItem, retriever));
					if (item != null)
						items.Add(item);
				}
			}
			return new DataMapping(targetFieldName, items.Cast<DataMappingItem>());
		}

		private static IDataMappingItem LoadDataMappingItem(DYMO.CALROREX.Runtime.XmlRetriever retriever)
		{
			string itemTagName = retriever.Root.Name;

			if (itemTagName.Equals(DataMappingTextTag))
				return LoadDataMappingText(retriever);
			else if (itemTagName.Equals(DataMappingNewLineTag))
				return new DataMappingNewLineItem();
			else if (itemTagName.Equals(DataMappingFieldTag))
				return LoadDataMappingField(retriever);
			else if (!itemTagName.Equals(TargetFieldNameTag))
				Trace.TraceWarning("DataSource.LoadDataMappingItem(): unknown data mapping item '{0}'", itemTagName);

			return null;
		}

		private static IDataMappingItem LoadDataMappingText(DYMO.CALROREX.Runtime.XmlRetriever retriever)
		{
			// A styled-text child means the item was saved with styles. Otherwise the element's
			// own inner text is the plain text, and it is empty when nothing was saved.
			if (retriever.Root[StyledTextTag] != null)
				return new DataMappingTextItem(new TextData(new DYMO.CALROREX.Runtime.StyledText(retriever.AsAttributedString<TextStyle>(StyledTextTag, TextStyle.Deserialize))));
			
			return new DataMappingTextItem(new TextData(retriever.Root.InnerText));
		}

		private static IDataMappingItem LoadDataMappingField(DYMO.CALROREX.Runtime.XmlRetriever retriever)
		{
			string fieldName = retriever.AsString(FieldNameTag);
			TextStyle style = null;
			if (retriever.Root[TextStyleTag] != null)
				style = TextStyle.Deserialize(new DYMO.CALROREX.Runtime.XmlRetriever(retriever.Root[TextStyleTag], retriever));

			return new DataMappingFieldItem(fieldName, style);
		}

		#endregion

		#region IDataSource Members

		/// <summary>
		/// Gets a user-friendly name for the data source group
		/// </summary>
		/// <value>The name of the data source group</value>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gets invariant name of the data source provider
		/// <para>
		/// The provider name that is used is the same used in ADO.Net. Typically this is a "System.Data"
		/// name followed by the provider's name, eg, "System.Data.SqlClient"
		/// </para>
		/// </summary>
		/// <value>The invariant name of the data source provider</value>
		public string ProviderName
		{
			get { return _providerName; }
		}

		/// <summary>
		/// Gets the data source connection string to be used when requesting
		/// records via the GetData() method
		/// </summary>
		/// <value>A data source connection string to be used when requesting records via the GetData() method</value>
		public string ConnectionString
		{
			get { return _connectionString; }
		}

		/// <summary>
		/// Gets the data source table name to use when requesting
		/// records via the GetData() method
		/// </summary>
		/// <value>A data source table name to use when requesting records via the GetData() method</value>
		public string TableName
		{
			get { return _tableName; }
		}

		/// <summary>
		/// Gets a collection of <see cref="IDataMapping"/> that specifies how individual label fields are fetched from the table
		/// </summary>
		/// <value>A collection of <see cref="IDataMapping"/> that specifies how individual label fields are fetched from the table</value>
		public IEnumerable<IDataMapping> DataMappings
		{
			get
			{
				return _dataMappings;
			}
		}

		/// <summary>
		/// Called to retrieve all records from this <see cref="self{string}.DataSource">data source</see> 
		/// which had field mappings applied.
		/// </summary>
		/// <returns>An enumeration of field mapped reacord from this <see cref="self{string}.DataSource">data source</see></returns>
		public IEnumerable<DYMO.CALROREX.Runtime.ITextRecord> GetData()
		{
			return ApplyMappings(GetSourceData());
		}

		/// <summary>
		/// Called to retrieve specified subset of records from this <see cref="self{string}.DataSource">data source</see> 
		/// which had field mappings applied.
		/// </summary>
		/// <param name="sourceDataSubset">Specifies which records to return</param>
		/// <returns>
		/// An enumeration of reacords from this <see cref="self{string}.DataSource">data source</see> that were passed in <paramref name="sourceDataSubset"/>,
		/// or all source records If <paramref name="sourceDataSubset"/> is <see langword="null"/>;
		/// returned records has field mappings applies.
		/// </returns>
		public IEnumerable<DYMO.CALROREX.Runtime.ITextRecord> GetData(IEnumerable<DYMO.CALROREX.Runtime.ITextRecord> sourceDataSubset)
		{
			if (sourceDataSubset == null)
				sourceDataSubset = GetSourceData();

			return ApplyMappings(sourceDataSubset);
		}

		private IEnumerable<DYMO.CALROREX.Runtime.ITextRecord> ApplyMappings(IEnumerable<DYMO.CALROREX.Runtime.ITextRecord> sourceRecords)
		{
			return ApplyMappings(sourceRecords, _dataMappings);
		}

		/// <summary>
		/// Applies specified <paramref name="dataMappings"/> to <paramref name="sourceRecords"/> enumeration.
		/// </summary>
		/// <param name="sourceRecords">Reacords that <paramref name="dataMappings"/> are applied to</param>
		/// <param name="dataMappings">Data mappings to apply</param>
		/// <returns>An enumeration of mapped data</returns>
		/// <remarks>Usefull for when you need to apply mapping to some subset of datasource</remarks>
		public static IEnumerable<DYMO.CALROREX.Runtime.ITextRecord> ApplyMappings(IEnumerable<DYMO.CALROREX.Runtime.ITextRecord> sourceRecords, IEnumerable<IDataMapping> dataMappings)
		{
			// The mappings run lazily, one record at a time as the result is enumerated, so the
			// source is not read until then.
			foreach (DYMO.CALROREX.Runtime.ITextRecord sourceRecord in sourceRecords)
				yield return ApplyMappings(sourceRecord, dataMappings);
		}

		private static DYMO.CALROREX.Runtime.ITextRecord ApplyMappings(DYMO.CALROREX.Runtime.ITextRecord sourceRecord, IEnumerable<IDataMapping> dataMappings)
		{
			DYMO.CALROREX.Runtime.TextRecord record = new DYMO.CALROREX.Runtime.TextRecord();

			// Each mapping fills exactly one target field. If two mappings share a target name,
			// the later one overwrites the earlier.
			foreach (IDataMapping dataMapping in dataMappings)
				record.Add(dataMapping.TargetFieldName, dataMapping.Map(sourceRecord));

			return record;
		}

		/// <summary>
		/// Called to retrieve the un-mapped source table that was 
		/// obtained from a live connection to this <see cref="self{string}.DataSource">data source</see>.
		/// </summary>
		/// <returns>
		/// An enumeration of un-mapped records of the table obtained from a live connection 
		/// to this <see cref="self{string}.DataSource">data source</see>
		/// </returns>
		public IEnumerable<DYMO.CALROREX.Runtime.ITextRecord> GetSourceData()
		{
			bool hasHeaderLine;
			// Text-file OLE DB sources bypass the provider and are parsed directly from the file
			// by GetSourceDataTable_OleDbText.
			if (IsOleDbTextDataSource(out hasHeaderLine))
			{
				foreach (DYMO.CALROREX.Runtime.ITextRecord textRecord in GetSourceData_OleDbText(hasHeaderLine))
					yield return textRecord;
				// Ends the iterator so the database path below never runs for a text source.
				yield break;
			}

			DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
			using (DbConnection connection = factory.CreateConnection())
			{
				connection.ConnectionString = _connectionString;
				connection.Open();

				using (DbCommand command = connection.CreateCommand())
				{
					// TableDirect sends the bare table name as the command text; providers that
					// lack this command type fail on ExecuteReader.
					command.CommandType = CommandType.TableDirect;
					command.CommandText = _tableName;

					using (DbDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							DYMO.CALROREX.Runtime.TextRecord record = new DYMO.CALROREX.Runtime.TextRecord();
							for (int fieldNr = 0; fieldNr < reader.FieldCount; fieldNr++)
							{
								string fieldName = reader.GetName(fieldNr) ?? string.Empty;
								object fieldValue = reader.GetValue(fieldNr) ?? string.Empty;
								// Columns with no name are skipped, since they cannot be looked up
								// as record fields. Null values become the empty string.
								if (!string.IsNullOrEmpty(fieldName))
									record.Add(fieldName, new TextData(fieldValue.ToString()));
							}
							yield return record;
						}
					}
				}
			}
		}

		private IEnumerable<DYMO.CALROREX.Runtime.ITextRecord> GetSourceData_OleDbText(bool hasHeaderLine)
		{
			DataTable sourceData = GetSourceDataTable_OleDbText(hasHeaderLine);

			return new DYMO.CALROREX.Runtime.DataTableTextSet(sourceData.DefaultView, null, null);
		}

		/// <summary>
		/// Called to retrieve the un-mapped source table that was
		/// obtained from a live connection to this <see cref="self{string}.DataSource">data source</see>.
		/// </summary>
		/// <returns>
		/// An untyped <see cref="System.Data.DataTable">table</see> of un-mapped records
		/// </returns>
		/// <remarks>
		/// For a small ammount of data (in most cases less then 100,000 records)
		/// this is more efficient way of obtaining records then iterating
		/// through <see cref="GetSourceData"/>
		/// </remarks>
		public DataTable GetSourceDataTable()
		{
			bool hasHeaderLine;
			if (IsOleDbTextDataSource(out hasHeaderLine))
				return GetSourceDataTable_OleDbText(hasHeaderLine);

			DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
			using (DbConnection connection = factory.CreateConnection())
			{
				connection.ConnectionString = _connectionString;
				connection.Open();

				DbCommand command = connection.CreateCommand();
				command.CommandType = CommandType.TableDirect;
				command.CommandText = _tableName;

				DbDataAdapter adapter = factory.CreateDataAdapter();
				adapter.SelectCommand = command;

				DataTable res = new DataTable();
				adapter.Fill(res);

				foreach(DataColumn column in res.Columns)
				{
					string name = column.ColumnName;
					// Unnamed columns get provider names like "F3". Only the caption is localized,
					// as the prefix followed by 3; the column name stays "F3", so the mappings
					// still match it.
					if (name.Length >= 2)
					{
						char prefix = name[0];
						if (prefix == 'F')
						{
							string number = name.Substring(1);
							int columnNumber;
							if (int.TryParse(number, out columnNumber))
							{
								column.Caption = string.Format("{0}{1}", Strings.DataSource_DefaultColumnCaptionPrefix, columnNumber);
							}
						}
					}
				}
				return res;
			}
		}

		private bool IsOleDbTextDataSource(out bool hasHeaderLine)
		{
			hasHeaderLine = false;
			// Only the OLE DB provider can carry a text driver in its extended properties, so any
			// other provider returns false at once.
			if(_providerName != OleDbUtils.GetOleDbProviderName())
				return false;

			OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(_connectionString);
			if(!builder.ContainsKey("Extended Properties"))
				return false;

			string extendedProperties = builder["Extended Properties"].ToString().ToUpper();

			// The test is hdrPos > 0, so an "HDR=" at the very start of the properties is ignored.
			// A header is recognised only when "YES" follows "HDR=" immediately; for example,
			// "TEXT;HDR=YES" finds "HDR=" at index 5 and "YES" at index 9.
			int hdrPos = extendedProperties.IndexOf("HDR=");
			if(hdrPos > 0)
			{
				int hdrEqualsPos = extendedProperties.IndexOf("YES", hdrPos + "HDR=".Length);
				hasHeaderLine = (hdrEqualsPos == hdrPos + "HDR=".Length);
			}

			// The source counts as a text source only when the properties begin with "TEXT",
			// compared after conversion to upper case.
			return extendedProperties.IndexOf("TEXT") == 0;
		}

		private string GetOleDbTextFileName()
		{
			OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(_connectionString);

			// The table name for a text file stores the dot of the extension as '#', so "data#csv"
			// becomes "data.csv" inside the folder given as the connection's data source.
			return IO.Path.Combine(builder.DataSource, _tableName.Replace("#", "."));
		}
		
		private DataTable GetSourceDataTable_OleDbText(bool hasHeaderLine)
		{
			DataTable res = new DataTable(_tableName);

			List<List<string>> data;

			using (CsvReader reader = new CsvReader(GetOleDbTextFileName(), null, ','))
				data = reader.Read();
			// An empty file yields a table with no columns and no rows.
			if (data.Count == 0)
				return res;

			// determine max col count
			int maxColCount = data.Max(r => r.Count);

			// create columns using max col count and header
			if (hasHeaderLine)
			{
				foreach (string columnName in data[0])
					res.Columns.Add(CreateOldDBTextDataColumn(columnName));
				// Data rows can be wider than the header; the extra columns get "F" names, counted
				// from 1 like the provider's own. With a 2-name header and 4 values in a row, they
				// are "F3" and "F4".
				for (int i = data[0].Count; i < maxColCount; ++i)
					res.Columns.Add(CreateOldDBTextDataColumn(string.Format("F{0}", i + 1), string.Format("{0}{1}", Strings.DataSource_DefaultColumnCaptionPrefix, i + 1)));
			}
			else
			{
				for (int i = 0; i < maxColCount; ++i)
					res.Columns.Add(CreateOldDBTextDataColumn(string.Format("F{0}", i + 1), string.Format("{0}{1}", Strings.DataSource_DefaultColumnCaptionPrefix, i + 1)));
			}

			int row = 0;
			// The header row supplied the column names, so it is not added as data.
			if (hasHeaderLine)
				row = 1;

			for (; row < data.Count; ++row)
			{
				DataRow dataRow = res.NewRow();
				int rowCount = data[row].Count;
				// A row shorter than the table leaves its remaining cells at the column default,
				// the empty string.
				for (int col = 0; col < rowCount; ++col)
				{
					object value = data[row][col];
					dataRow[col] = value;
				}
				res.Rows.Add(dataRow);
			}

			return res;
		}
		
		private static DataColumn CreateOldDBTextDataColumn(string columnName)
		{
			return CreateOldDBTextDataColumn(columnName, columnName);
		}

		private static DataColumn CreateOldDBTextDataColumn(string columnName, string caption)
		{
			// The columns are typed as strings and reject DBNull, so a missing cell always reads
			// as the empty string.
			return new DataColumn(columnName, typeof(string))
			{
				DefaultValue = string.Empty,
				AllowDBNull = false,
				Caption = caption
			};
		}

		#endregion

		#region Private Members

		#region Private Constants

		// XML element & attribute names
		private const string NameTag = "Name";
		private const string ProviderNameTag = "ProviderName";
		private const string TableNameTag = "TableName";
		private const string ConnectionStringTag = "ConnectionString";

		private const string DataMappingsTag = "DataMappings";
		private const string DataMappingTag = "DataMapping";
		private const string TargetFieldNameTag = "TargetFieldName";
		private const string FieldNameTag = "FieldName";
		private const string TextStyleTag = "TextStyle";
		private const string StyledTextTag = "StyledText";
		private const string DataMappingTextTag = "DataMappingText";
		private const string DataMappingNewLineTag = "DataMappingNewLine";
		private const string DataMappingFieldTag = "DataMappingField";

		#endregion

		#region Private Data

		// This class is immutable
		private readonly string _name;
		private readonly string _providerName;
		private readonly string _connectionString;
		private readonly string _tableName;
		private readonly List<IDataMapping> _dataMappings;

		#endregion

		#endregion
	}
}
