/*
 * Builds the text for a target field from a sequence of mapping items (literal text, line breaks
 * and source-field references), using visitors over those items. DataMapping stores the items in
 * order. Map first runs a pre-pass visitor to learn whether any item carries styling. It then
 * renders either a plain string or styled text by walking the items again with a rendering visitor
 * that looks fields up in an ITextRecord. Static helpers turn database rows or key/value pairs
 * into such records, and IsEmpty checks whether a mapping holds anything besides line breaks and
 * empty literals.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Literal text item; whether its Text carries styled runs decides which rendering path Map
    /// takes.
    /// </summary>
    public class DataMappingTextItem : IDataMappingTextItem
    {
        private readonly IText _text;
        public IText Text
        {
            get { return _text; }
        }

        public DataMappingTextItem(IText text)
        {
            _text = text;
        }

        public void Visit(IDataMappingVisitor visitor)
        {
            visitor.VisitText(this);
        }
    }

    public class DataMappingNewLineItem : IDataMappingNewLineItem
    {
        public void Visit(IDataMappingVisitor visitor)
        {
            visitor.VisitNewLine(this);
        }
    }

    /// <summary>
    /// Reference to a field of the source record; a null FieldStyle means the field's own text and
    /// the surrounding style are used when rendering.
    /// </summary>
    public class DataMappingFieldItem : IDataMappingFieldItem
    {
        private readonly string _fieldName;
        private readonly TextStyle _fieldStyle;

        public DataMappingFieldItem(string fieldName, TextStyle fieldStyle)
        {
            _fieldName = fieldName;
            _fieldStyle = fieldStyle;
        }

        public void Visit(IDataMappingVisitor visitor)
        {
            visitor.VisitField(this);
        }

        public string FieldName
        {
            get { return _fieldName; }
        }

        public TextStyle FieldStyle
        {
            get { return _fieldStyle; }
        }
    }

    public class DataMapping : IDataMapping
    {
        private readonly string _targetFieldName;
        private readonly List<IDataMappingItem> _items;

        public DataMapping(string targetFieldName, IEnumerable<IDataMappingItem> items)
        {
            _targetFieldName = targetFieldName;
            // Copies the items, so later changes to the passed sequence do not alter this mapping.
            _items = new List<IDataMappingItem>(items);
        }

        public string TargetFieldName
        {
            get { return _targetFieldName; }
        }

        public IEnumerable<IDataMappingItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Feeds every item to the visitor in stored order; all rendering and the style pre-pass
        /// rely on this order.
        /// </summary>
        private void Visit(IDataMappingVisitor visitor)
        {
            foreach (var item in _items)
                item.Visit(visitor);
        }

        public static ITextRecord DatabaseRecordToTextRecord(IEnumerable<KeyValuePair<string, string>> record)
        {
            // Each pair's value is wrapped in SimpleText and stored under its key in the
            // accumulated SimpleTextRecord.
            return record.FoldAcc((kv, r) => r[kv.Key] = new SimpleText(kv.Value), new SimpleTextRecord());
        }

        public static ITextRecord DatabaseRecordToTextRecord(DataRow row)
        {
            var r = new SimpleTextRecord();

            // A null row yields an empty record; each column's value is converted with ToString,
            // so DBNull becomes an empty string.
            if (row != null)
            {
                foreach (DataColumn column in row.Table.Columns)
                    r[column.ColumnName] = new SimpleText(row[column].ToString());
            }

            return r;
        }

        public static IEnumerable<KeyValuePair<string, string>> DatabaseRecordToFieldValues(DataRow row)
        {
            var r = new Dictionary<string, string>();

            if (row != null)
            {
                foreach (DataColumn column in row.Table.Columns)
                    r[column.ColumnName] = row[column].ToString();
            }

            return r;
        }
        
        public IText Map(ITextRecord sourceRecord)
        {
            var visitor = new MapVisitorHasStyle();
            Visit(visitor);
            
            // Example: items [Text "Name: ", Field "First", NewLine] with no styles and
            // First="Ann" give plain "Name: Ann" followed by Environment.NewLine. If any text item
            // has styled runs or any field has a FieldStyle, the styled path runs instead,
            // starting from the first such style found.
            return visitor.HasStyle ? Map(sourceRecord, visitor.DefaultStyle) : new SimpleText(MapWithoutStyle(sourceRecord));
        }

        private static string TextRecordToString(ITextRecord value)
        {
            var sb = new StringBuilder();

            // Renders the record as 'key'='value'; pairs for the trace warnings.
            foreach (var kv in value)
                sb.Append(string.Format("'{0}'='{1}'; ", kv.Key, kv.Value.Text));

            return sb.ToString();
        }

        private string MapWithoutStyle(ITextRecord sourceRecord)
        {
            var visitor = new MapWithoutStyleVisitor(sourceRecord);
            Visit(visitor);
            return visitor.Result.ToString();
        }

        private IText Map(ITextRecord sourceRecord, TextStyle defaultStyle)
        {
            var visitor = new MapVisitor(sourceRecord, defaultStyle);
            Visit(visitor);

            return new TextData(visitor.Result.StyledText);
        }

        private class MapVisitorHasStyle : IDataMappingVisitor
        {
            internal bool HasStyle;
            internal TextStyle DefaultStyle;

            #region IDataMappingVisitor Members

            public void VisitText(IDataMappingTextItem textItem)
            {
                // Both flags come from the same tests, so DefaultStyle is set exactly when
                // HasStyle first becomes true and holds the style of the earliest styled item.
                HasStyle = HasStyle || (textItem.Text.StyledText != null && textItem.Text.StyledText.Length > 0);

                if (DefaultStyle == null && textItem.Text.StyledText != null && textItem.Text.StyledText.Length > 0)
                    DefaultStyle = textItem.Text.StyledText.First().Attributes;
            }

            public void VisitNewLine(IDataMappingNewLineItem newLineItem)
            {
                
            }

            public void VisitField(IDataMappingFieldItem fieldItem)
            {
                HasStyle = HasStyle || fieldItem.FieldStyle != null;

                if (DefaultStyle == null && fieldItem.FieldStyle != null)
                    DefaultStyle = fieldItem.FieldStyle;
            }

            #endregion
        }

        private class MapWithoutStyleVisitor : IDataMappingVisitor
        {
            private readonly ITextRecord _sourceRecord;
            public readonly StringBuilder Result = new StringBuilder();

            public MapWithoutStyleVisitor(ITextRecord sourceRecord)
            {
                _sourceRecord = sourceRecord;
            }

            #region IDataMappingVisitor Members

            public void VisitText(IDataMappingTextItem textItem)
            {
                Result.Append(textItem.Text.Text);
            }

            public void VisitNewLine(IDataMappingNewLineItem newLineItem)
            {
                // AppendLine writes Environment.NewLine, whereas the styled path inserts a bare
                // "\n".
                Result.AppendLine();
            }

            public void VisitField(IDataMappingFieldItem fieldItem)
            {
                // A missing field appends nothing and logs a warning listing the whole record.
                var fieldText = _sourceRecord[fieldItem.FieldName];
                if (fieldText != null)
                {
                    Result.Append(fieldText.Text);
                }
                else
                {
                    Trace.TraceWarning("MapWithoutStyleVisitor.VisitField: field '{0}' was not found in text record '{1}'",
                                fieldItem.FieldName, TextRecordToString(_sourceRecord));
                }
            }
            #endregion
        }

        private class MapVisitor : IDataMappingVisitor
        {
            private readonly ITextRecord _sourceRecord;
            /// <summary>
            /// Style applied to unstyled text and line breaks; it starts as the mapping's default
            /// style and follows the last styled segment appended.
            /// </summary>
            private TextStyle _currentStyle;
            public readonly StyledTextBuilder Result = new StyledTextBuilder();

            public MapVisitor(ITextRecord sourceRecord, TextStyle currentStyle)
            {
                _sourceRecord = sourceRecord;
                _currentStyle = currentStyle;
            }

            #region IDataMappingVisitor Members

            public void VisitText(IDataMappingTextItem textItem)
            {
                var text = textItem.Text;
                ProcessText(text);
            }

            private void ProcessText(IText text)
            {
                var styledText = text.StyledText;
                if (styledText != null && styledText.Length > 0)
                {
                    Result.Append(styledText);
                    // Later unstyled text and newlines continue with the attributes found at this
                    // text's last index.
                    _currentStyle = styledText.GetAttributesAtIndex(styledText.Length - 1).First;
                }
                else if (!string.IsNullOrEmpty(text.Text))
                    Result.Append(text.Text, _currentStyle);
            }

            public void VisitNewLine(IDataMappingNewLineItem newLineItem)
            {
                Result.Append("\n", _currentStyle);
            }

            public void VisitField(IDataMappingFieldItem fieldItem)
            {
                var fieldText = _sourceRecord[fieldItem.FieldName];
                if (fieldText != null)
                {
                    // A styled field with a non-empty value is appended in the field's style, and
                    // that style becomes current. Otherwise the value is handled like literal
                    // text: for example, a plain field value "42" after a bold literal is appended
                    // bold.
                    if (fieldItem.FieldStyle != null && !string.IsNullOrEmpty(fieldText.Text))
                    {
                        Result.Append(fieldText.Text, fieldItem.FieldStyle);
                        _currentStyle = fieldItem.FieldStyle;
                    }
                    else ProcessText(fieldText);
                }
                else
                {
                    Trace.TraceWarning("MapVisitor.VisitField: field '{0}' was not found in text record '{1}'",
                                fieldItem.FieldName, TextRecordToString(_sourceRecord));
                }
            }

            #endregion
        }

        /// <summary>
        /// Scans items in order and returns false at the first field item or non-empty literal;
        /// null, an empty sequence, or only newlines and empty literals give true. A field counts
        /// as content even if its value would be empty, so [NewLine, Field] gives false.
        /// </summary>
        public static bool  IsEmpty(IEnumerable<IDataMappingItem>    items)
        {
            if (items == null)
                return true;

            var isEmptyVisitor = new IsEmptyVisitor ();
            foreach (var item in items)
            {
                item.Visit(isEmptyVisitor);
                if (!isEmptyVisitor.IsEmpty)
                    return false;
            }

            return true;
        }

        public bool IsEmpty()
        {
            return IsEmpty(_items);
        }

        private class IsEmptyVisitor : IDataMappingVisitor
        {
            /// <summary>
            /// Overwritten by every visit, so it reflects only the item just visited.
            /// </summary>
            internal bool IsEmpty;

            #region IDataMappingVisitor Members

            public void VisitText(IDataMappingTextItem textItem)
            {
                IsEmpty = string.IsNullOrEmpty(textItem.Text.Text);
            }

            public void VisitNewLine(IDataMappingNewLineItem newLineItem)
            {
                IsEmpty = true ;
            }

            public void VisitField(IDataMappingFieldItem fieldItem)
            {
                IsEmpty = false;
            }

            #endregion
        }
    }
}
