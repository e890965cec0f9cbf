/*
 * Builds the text for one target field from an ordered list of mapping items: fixed text, source
 * fields, new lines and static text. Map turns a DataRow into a text record keyed by column name.
 * It then walks the items with visitors. The first pass checks whether any item carries a style,
 * and that decides between styled output seeded with a default style and plain string output.
 * ReadXml and WriteXml round-trip the target name and the items. Equals compares the name and the
 * items in order, and EqualWithDetails reports the items that differ.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using DYMO.CALROREX.Runtime;
using System.Data;
using System.Diagnostics;
using DYMO.Common;

namespace DYMO.WPFCommon.DataSourceClasses
{
	/// <summary>
    /// Represents a single mapping from source field to destination
    /// </summary>
    [Serializable]
    public class DataMapping : IDataMapping, IXmlSerializable, ICloneable
    {
        public DataMapping(string targetFieldName, IEnumerable<DataMappingItem> items)
        {
            this._targetFieldName = targetFieldName;
            // The items are copied into a new DataMappingList, so later changes to the passed
            // sequence do not affect this mapping.
            this._items = new DataMappingList(items);
        }

        /// <summary>
        /// The placeholder name is what ReadXml overwrites when a mapping is built by
        /// deserialization.
        /// </summary>
        public DataMapping() : this("DummyName") { }

        public DataMapping(string targetFieldName)
        {
            this._targetFieldName = targetFieldName;
            this._items = new DataMappingList();
        }

        /// <summary>
        /// Name of data field to which data wil be assigned.
        /// </summary>
		public string TargetFieldName 
		{ 
			get { return _targetFieldName; }
			set { _targetFieldName = value; }
		}

        /// <summary>
        /// Collection of items that describe mapping from source to target
        /// </summary>
		public DataMappingList Items 
		{ 
			get { return _items; }
			set { _items = value; }
		}

		#region ICloneable Members (Lists)

		/// <summary>
		/// Deep copy: each item is cloned into a fresh list, so editing the clone's items leaves
		/// this mapping untouched.
		/// </summary>
		public object Clone()
		{
			DataMapping mapping = new DataMapping(this.TargetFieldName);
			
			foreach(DataMappingItem item in this.Items)
				mapping.Items.Add(item.Clone() as DataMappingItem);

			return mapping;
		}

		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// Root tag used in the xml file
		/// </summary>
		public static string ROOTTAG = "DataMapping";
		string _targetTag = "FieldName";

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(System.Xml.XmlReader reader)
		{
			// Any number of nested DataMapping start tags are consumed and counted, so exactly
			// that many end tags are read after the items.
			int numberOfRootsToClose = 0;
			while (reader.IsStartElement(ROOTTAG))
			{
				reader.ReadStartElement(ROOTTAG);
				numberOfRootsToClose++;
			}

			// FieldName must be the first child element, which is the order WriteXml produces.
			this._targetFieldName = reader.ReadElementString(_targetTag);
			this._items = new DataMappingList();
			// Each item type's ItemFromXml must move the reader past its element; otherwise this
			// loop would keep seeing the same node.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				DataMappingItem item = null;
				if (reader.Name == DataMappingTextItem.RootTag)
					item = DataMappingTextItem.ItemFromXml(reader);
				else if (reader.Name == DataMappingFieldItem.RootTag)
					item = DataMappingFieldItem.ItemFromXml(reader);
				else if (reader.Name == DataMappingNewLineItem.RootTag)
					item = DataMappingNewLineItem.ItemFromXml(reader);
				else if (reader.Name == DataMappingStaticTextItem.RootTag)
					item = DataMappingStaticTextItem.ItemFromXml(reader);
				else
					break;
				this._items.Add(item);
			}
			for (int i = 0; i < numberOfRootsToClose; i++)
				reader.ReadEndElement();
		}

		public void WriteXml(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement(ROOTTAG);
			writer.WriteElementString(_targetTag, _targetFieldName);

			foreach (DataMappingItem item in _items)
				item.WriteXml(writer);

			writer.WriteEndElement();
		}
		#endregion

		#region IDataMappingVisitable Members

		private string _targetFieldName;
		private DataMappingList _items;

		/// <summary>
		/// Iterates a ToList snapshot, so the item list can change during a visit without breaking
		/// enumeration; null entries are skipped.
		/// </summary>
		private void Visit(IDataMappingVisitor visitor)
		{
			foreach (var item in _items.ToList())
			{
				if (item != null)
					item.Visit(visitor);
			}
		}

		#region Factory Methods

		/// <summary>
		/// HasStyle becomes true once any text item has styled text or any field item has a
		/// FieldStyle. DefaultStyle is the first such style in item order; for text, it is the
		/// attributes of the first styled run.
		/// </summary>
		private class MapVisitorHasStyle : IDataMappingVisitor
		{
			internal bool HasStyle;
			internal TextStyle DefaultStyle;

			public void VisitText(IDataMappingTextItem textItem)
			{
				this.HasStyle = this.HasStyle || textItem.Text.StyledText != null;
				try
				{
					if (this.DefaultStyle == null && textItem.Text.StyledText != null && textItem.Text.StyledText.Count() > 0)
						this.DefaultStyle = FP.First(textItem.Text.StyledText).Attributes;
				}
				catch (NullReferenceException)
				{
					this.DefaultStyle = null;
				}
			}

			public void VisitNewLine(IDataMappingNewLineItem newLineItem)
			{ }

			public void VisitField(IDataMappingFieldItem fieldItem)
			{
				this.HasStyle = this.HasStyle || fieldItem.FieldStyle != null;
				if (this.DefaultStyle == null && fieldItem.FieldStyle != null)
					this.DefaultStyle = fieldItem.FieldStyle;
			}

		}
		/// <summary>
		/// _currentStyle carries the style of the last styled output forward, so plain text and new
		/// lines inherit it. Example: styled "Name: " followed by a field with no FieldStyle and
		/// plain source "Ann" puts "Ann" in the style of the last character of "Name: ".
		/// </summary>
		private class MapVisitor : IDataMappingVisitor
		{
			private readonly ITextRecord _sourceRecord;
			public readonly StyledTextBuilder Result = new StyledTextBuilder();

			public MapVisitor(ITextRecord sourceRecord, TextStyle currentStyle)
			{
				this._sourceRecord = sourceRecord;
				this._currentStyle = currentStyle;
			}

			TextStyle _currentStyle;

			public void VisitText(IDataMappingTextItem textItem)
			{
					TextData text = textItem.Text;
				this.ProcessText(text);
			}

            private void ProcessText(IText text)
            {
                StyledText styledText = text.StyledText;
				if (styledText != null && styledText.Length > 0)
				{
					Result.Append(styledText);
                    _currentStyle = styledText.GetAttributesAtIndex(styledText.Length - 1).First;
				}
				else if (!string.IsNullOrEmpty(text.Text))
					Result.Append(text.Text, this._currentStyle);
            }

			public void VisitNewLine(IDataMappingNewLineItem newLineItem)
			{
				Result.Append("\r\n", this._currentStyle);
			}

			public void VisitField(IDataMappingFieldItem fieldItem)
			{
				IText sourceText = _sourceRecord[fieldItem.FieldName];
				if (sourceText != null)
				{
					// FieldStyle overrides the source styling only when the source has text.
					// Otherwise the source's own styling or plain text is used through
					// ProcessText.
					if (fieldItem.FieldStyle != null && !string.IsNullOrEmpty(sourceText.Text))
					{
						Result.Append(sourceText.Text, fieldItem.FieldStyle);
						this._currentStyle = fieldItem.FieldStyle;
					}
					else
						ProcessText(sourceText);
				}
				else
					Trace.TraceWarning("MapVisitor.VisitField: field '{0}' was not found in text record '{1}'", fieldItem.FieldName, TextRecordToString(_sourceRecord));
			}
		}

		/// <summary>
		/// IsEmpty reflects only the item visited last, so the caller checks it after every item.
		/// </summary>
		private class IsEmptyVisitor : IDataMappingVisitor
		{
			internal bool IsEmpty;

			public void VisitText(IDataMappingTextItem textItem)
			{
				this.IsEmpty = string.IsNullOrEmpty(textItem.Text.Text);
			}

			public void VisitNewLine(IDataMappingNewLineItem newLineItem)
			{
				this.IsEmpty = true;
			}

			public void VisitField(IDataMappingFieldItem fieldItem)
			{
				this.IsEmpty = false;
			}
		}

		/// <summary>
		/// Produces plain text only. AppendLine uses Environment.NewLine, while the styled visitor
		/// always appends "\r\n".
		/// </summary>
		private class MapWithoutStyleVisitor : IDataMappingVisitor
		{
			private readonly ITextRecord _sourceRecord;
			public readonly StringBuilder Result = new StringBuilder();

			public MapWithoutStyleVisitor(ITextRecord sourceRecord)
			{
				this._sourceRecord = sourceRecord;
			}

			public void VisitText(IDataMappingTextItem textItem)
			{
				this.Result.Append(textItem.Text.Text);
			}

			public void VisitNewLine(IDataMappingNewLineItem newLineItem)
			{
				this.Result.AppendLine();
			}

			public void VisitField(IDataMappingFieldItem fieldItem)
			{
				IText sourceText = _sourceRecord[fieldItem.FieldName];
				if (sourceText != null)
					Result.Append(sourceText.Text);
				else
					Trace.TraceWarning("MapWithoutStyleVisitor.VisitField: field '{0}' was not found in text record '{1}'", fieldItem.FieldName, TextRecordToString(_sourceRecord));
			}
		}

		/// <summary>
		/// Each column becomes a SimpleText of the cell's ToString() with no style, so DBNull cells
		/// become empty strings. A null row gives an empty record.
		/// </summary>
		public static ITextRecord DatabaseRecordToTextRecord(DataRow row)
		{
			TextRecord record = new TextRecord();
			if (row != null)
			{
				foreach (DataColumn column in row.Table.Columns)
					record.Add(column.ColumnName, new SimpleText(row[column].ToString(), null));
			}
			return record;
		}

        /// <summary>
        /// Formats a record as 'key'='value'; pairs for the missing-field trace warnings.
        /// </summary>
        private static string TextRecordToString(ITextRecord value)
        {
            StringBuilder recordText = new StringBuilder();

            foreach (KeyValuePair<string, IText> pair in value)
                recordText.Append(string.Format("'{0}'='{1}'; ", pair.Key, pair.Value.Text));
            return recordText.ToString();
        }


        /// <summary>
        /// Returns false at the first field item or non-empty text item, and true for null input,
        /// no items, or only empty text and new lines. Example: [new line, "", field X] returns
        /// false when it reaches X.
        /// </summary>
        public static bool IsEmpty(IEnumerable<DataMappingItem> items)
        {
            if (items == null)
                return true;

            IsEmptyVisitor visitor = new IsEmptyVisitor();
            foreach (DataMappingItem item in items)
            {
                item.Visit(visitor);
                if (!visitor.IsEmpty)
                    return false;
            }
            return true;
        }

		/// <summary>
        /// Maps source row to result
        /// </summary>
        public TextData Map(DataRow row)
        {
            return Map(DatabaseRecordToTextRecord(row));
        }

		/// <summary>
        /// Maps source row to result
        /// </summary>
        public TextData Map(ITextRecord sourceRecord)
        {
			// Two passes: the first pass only detects style and picks the default, and the second
			// builds the output in the chosen form.
			MapVisitorHasStyle hasStyle = new MapVisitorHasStyle();
            Visit(hasStyle);
			if (hasStyle.HasStyle)
				return Map(sourceRecord, hasStyle.DefaultStyle);
			else
				return new TextData(MapWithoutStyle(sourceRecord));;
        }

		private string MapWithoutStyle(ITextRecord sourceRecord)
		{
			MapWithoutStyleVisitor mapVisitor = new MapWithoutStyleVisitor(sourceRecord);
			Visit(mapVisitor);
			return mapVisitor.Result.ToString();
		}

		private TextData Map(ITextRecord sourceRecord, TextStyle defaultStyle)
		{
			MapVisitor mapVisitor = new MapVisitor(sourceRecord, defaultStyle);
			Visit(mapVisitor);
			return new TextData(mapVisitor.Result.StyledText);
		}

        #endregion

        #endregion		
		
		/// <summary>
        /// Is this mapping empty?
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            return IsEmpty(_items);
        }

		#region Compare methods

		public override bool Equals(object obj)
		{
			DataMapping other = obj as DataMapping;
			if (other == null)
				return false;

			// Equal only when the target names match and the item lists match element by element
			// in the same order.
			bool res = false;
			if (this.TargetFieldName.Equals(other.TargetFieldName))
				if (this.Items.Equals(other.Items))
					res = true;
			return res;
		}

		/// <summary>
		/// When other is null, changes is a full clone of this mapping. Otherwise it carries this
		/// mapping's target name and the items found in only one of the two lists.
		/// </summary>
		public bool EqualWithDetails(DataMapping other, out DataMapping changes)
		{
			bool res = this.Equals(other);
			if(other == null)
			{
				changes = Clone() as DataMapping;
				return res;
			}

			DataMappingList items;
			this.Items.EqualWithDetails(other.Items, out items);
			
			changes = new DataMapping(this.TargetFieldName, items);
		
			return res;
		}

		public override int GetHashCode()
        {
            return base.GetHashCode();
        }


		#endregion
	}
}
