/*
 * Splits the text of a rich-text document into segments, one Fixed segment per character plus
 * Variable runs taken from the user's selection, and generates a list of strings by stepping the
 * Variable segments. Those strings are written into a copy of a data table, starting at a given
 * row and column. The constructor records the start cell, adds a column when no mapped field
 * exists, sets a default count and calls HandleSelection, which builds the list through
 * CreateSegmentFromContent and the Create_AddSegment overloads. Segment PropertyChanged and list
 * CollectionChanged events lead back into ApplySerialization, which calls Serialize in Sequential
 * or Simultaneous mode and publishes serializedTable. AddSegment, removeSegment and
 * HandleSegmentChanged edit or rebuild the list and, once they change it, end in
 * ApplySerialization, which also refreshes the edit box highlights when a box is set.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.DataSourceClasses;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Collections.Specialized;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.DataSerialization
{
    public class SerializationSegments : BasePropertyNotify
    {
        /// <summary>
        /// /This class is a framework for string serialization. The call order is:
        /// constructor()
        /// CreateSegmentFromContent()//Called iteratively until the textselection is complete
        /// //set various properties such as: CreateSegment(), SetSerializationType(), VerticalizeSerializationChecked() setCurrentValue()
        /// Serialize()
        /// </summary>

        #region Members and Properties

        /// <summary>
        /// In
        /// </summary>
        private DataMappingListCollection dataMappingListCollection;
        /// <summary>
        /// In
        /// </summary>
        public string objectName;
        /// <summary>
        /// In/Out
        /// </summary>
        public DataMappingList CurrentDataMapItems
        {
            // Reading this property has a side effect: when no mapping's TargetFieldName matches
            // objectName, it adds a new DataMapping for objectName to the collection. When
            // objectName or the collection is empty, it adds one on every read without searching.
            get
            {
                if (!string.IsNullOrEmpty(objectName) && dataMappingListCollection != null && dataMappingListCollection.Count > 0)
                {
                    // The first mapping with a matching TargetFieldName wins, and later duplicates
                    // are ignored.
                    var datamappingList = dataMappingListCollection.Where(datamap => datamap.TargetFieldName == objectName).FirstOrDefault();
                    if (datamappingList != null)
                        return datamappingList.Items;
                    else
                    {
                        var newMap = new DataMapping(objectName);
                        dataMappingListCollection.Add(newMap);
                        return newMap.Items;
                    }

                }
                else
                {
                    var newMap = new DataMapping(objectName);
                    dataMappingListCollection.Add(newMap);
                    return newMap.Items;
                }
               
            }
        }

        /// <summary>
        /// Working copy of the source row's table, with the appended column when the constructor
        /// found no mapped field. ApplySerialization copies it again on each pass, so generated
        /// strings never accumulate here.
        /// </summary>
        public DataTable dataTable { get; set; }

        private DataTable serializedTableProperty;
        /// <summary>
        /// Result of the last ApplySerialization: dataTable plus the generated strings, with rows
        /// appended as needed. Setting it raises a change notification.
        /// </summary>
        public DataTable serializedTable
        {
            get { return serializedTableProperty; }
            set
            {
                serializedTableProperty = value;
                OnPropertyChanged("serializedTable");
            }
        }
        /// <summary>
        /// Row of the source DataRow in its table, where ApplySerialization writes the first
        /// string.
        /// </summary>
        int currentRowIndx;
        /// <summary>
        /// Column that receives the first string. It is the first mapped field's column, 0 for a
        /// table holding one empty cell, or otherwise the index of the newly appended column.
        /// </summary>
        int currentColumnIndx;
        /// <summary>
        /// Limit used three ways: the number of Variable segments in AddSegment, the character
        /// length in HandleSegmentChanging, and the cap on shifted orders in
        /// ReorderSerializationOrder.
        /// </summary>
        int maxSegment = 5;
        /// <summary>
        /// SerializeOrder given to every Fixed segment. It lies above any Variable order reachable
        /// while maxSegment is 5.
        /// </summary>
        int defaultSegmentOrder = 7;
        /// <summary>
        /// Count given to each new segment, computed once by setDefaultCount from the cells between
        /// the start cell and the end of the table.
        /// </summary>
        int DefaultCount;
        /// <summary>
        /// Prefix for the appended column's name; the column number follows it.
        /// </summary>
        private string defaultColumneName = string.Empty;
        /// <summary>
        /// Out
        /// </summary>
        /// 
        private RangeObservableCollection<SerializationSegment> serialSegmentsProperty;
        /// <summary>
        /// Created lazily, so reads never see null. The setter swaps the whole list and announces
        /// VariableSegments rather than this property's own name.
        /// </summary>
        public RangeObservableCollection<SerializationSegment> serialSegments
        {
            get
            {
                if (serialSegmentsProperty == null)
                {
                    serialSegmentsProperty = new RangeObservableCollection<SerializationSegment>();
                }
                return serialSegmentsProperty;
            }
            set
            {
                serialSegmentsProperty = value;
                OnPropertyChanged("VariableSegments");
            }
        }

        /// <summary>
        /// Display Only
        /// </summary>
        public IEnumerable<SerializationSegment> VariableSegments
        {
            // Variable segments only, ordered by Order (their position in the row) rather than by
            // SerializeOrder. The query is re-evaluated on every read.
            get
            {
                if (serialSegments == null) return null;
                return serialSegments.Where(s => s.SegmentType == ESegmentType.Variable).OrderBy(s => s.Order);
            }
        }

        #endregion

        #region Fields

        private OverFlowMapEditBox serializingOverflowMapEditBoxProperty;
        /// <summary>
        /// Setting the box hooks its Loaded event so highlights are drawn once it has loaded. Each
        /// assignment adds another handler.
        /// </summary>
        internal OverFlowMapEditBox serializingOverflowMapEditBox
        {
            get
            {
                return serializingOverflowMapEditBoxProperty;
            }
            set
            {
                serializingOverflowMapEditBoxProperty = value;
                if (serializingOverflowMapEditBoxProperty != null)
                {
                    serializingOverflowMapEditBoxProperty.Loaded += (o, e) =>
                    {
                        SetSelectionToTextEditor();
                    };
                }
            }
        }
        public TextRange currentSelection { get; set; }

        /// <summary>
        /// Style passed to each DataMappingFieldItem this class creates.
        /// </summary>
        private TextStyle formattingTextStyle;
        private int SimultaneousIterations
        {
            get
            {
                // Length of a Simultaneous run: the largest Count among Variable segments, e.g.
                // counts 3, 5 and 2 give 5 strings. With no Variable segments it is 0, and
                // SimultaneousSerialization returns an empty list.
                int result = 0;
                foreach (SerializationSegment v in serialSegments)
                {
                    if (v.SegmentType == ESegmentType.Variable)
                    {
                        if (v.Count > result)
                        {
                            result = v.Count;
                        }
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Backing value of IsVerticalized. When true, line breaks are stripped from segment
        /// content, so every segment lands on row 0.
        /// </summary>
        bool verticalized = false;

        private ESerializationType SerializationTypeProperty;

        public ESerializationType SerializationType
        {
            get { return SerializationTypeProperty; }
            // The setter runs even when the value is unchanged. In Simultaneous mode it takes the
            // Count of the first Variable segment by row, then SerializeOrder, and copies it to
            // the others so all advance in step; a count of 0 leaves counts alone. Every Variable
            // segment is told the new type, and the table is regenerated.
            set
            {
                SerializationTypeProperty = value;
                int maxCount = 0;
                if (SerializationTypeProperty == ESerializationType.Simultaneous)
                {
                    SerializationSegment firstSegment = serialSegments.Where(s => s.SegmentType == ESegmentType.Variable).OrderBy(s => s.RowOrder).ThenBy(s => s.SerializeOrder).FirstOrDefault();
                    if (firstSegment != null)
                        maxCount = firstSegment.Count;
                }
                foreach (SerializationSegment segment in serialSegments.Where(s => s.SegmentType == ESegmentType.Variable).OrderBy(s => s.RowOrder).ThenBy(s => s.SerializeOrder))
                {
                    segment.SetSerializationType(SerializationTypeProperty);
                    // Segments with SerializeOrder 0 keep their own count, since that is the count
                    // newSegment_PropertyChanged spreads to the rest.
                    if (SerializationTypeProperty == ESerializationType.Simultaneous && maxCount != 0 && segment.SerializeOrder != 0)
                    {
                        segment.SetCount(maxCount);
                    }
                }
                ApplySerialization();
                OnPropertyChanged("SerializationType");
            }
        }

        private ESerializationDirection _direction;
        public ESerializationDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                // Only a real change regenerates the table. DefaultCount is not recomputed here
                // and keeps the value setDefaultCount derived in the constructor.
                if (_direction != value)
                {
                    _direction = value;
                    OnPropertyChanged("Direction");
                    ApplySerialization();
                }
            }
        }

        #endregion

        #region Events

        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

        #endregion

        #region Constructors

        public SerializationSegments()
        {
            // The field is set directly so the setter's regeneration doesn't run on an object with
            // no table yet.
            SerializationTypeProperty = ESerializationType.Simultaneous;
        }
        /// <summary>
        /// Binds the object to a start cell and a mapping before the first build, then turns the
        /// document and selection into segments.
        /// </summary>
        public SerializationSegments(TextRange textRange,
            DataMappingListCollection _dataMappingListCollection,
            string _objectName,
            DataRow _dataRow, bool _isVerticalized, string _defaultColumneName, TextStyle _formattingTextStyle) : this()
        {
            formattingTextStyle = _formattingTextStyle;
            defaultColumneName = _defaultColumneName;
            dataMappingListCollection = _dataMappingListCollection;
            objectName = _objectName;
            DataTable table = _dataRow.Table;
            currentRowIndx = 0;
            if (_dataRow != null)
                currentRowIndx = table.Rows.IndexOf(_dataRow);
            // Reading CurrentDataMapItems here can already add an empty mapping for objectName as
            // a side effect.
            if (CurrentDataMapItems != null)
            {
                if (CurrentDataMapItems.Where(m => m is DataMappingFieldItem).Count() > 0)
                {
                    var firstfieldItemMap = CurrentDataMapItems.Where(m => m is DataMappingFieldItem).FirstOrDefault() as DataMappingFieldItem;
                    if (firstfieldItemMap != null)
                    {
                        currentColumnIndx = table.Columns.IndexOf(firstfieldItemMap.FieldName);
                    }
                }
                else
                {
                    // A one-column, one-row table whose only cell is empty counts as blank, so
                    // writing starts in that column. Otherwise a fresh column after the last is
                    // targeted.
                    if (table.Columns.Count == 1 && table.Rows.Count == 1 && string.IsNullOrEmpty(table.Rows[0].ItemArray[0].ToString()))
                        currentColumnIndx = 0;
                    else
                        currentColumnIndx = table.Columns.Count;
                }
            }
            else
            {
                // Same blank-table test, used when no item list comes back from the mapping.
                if (table.Columns.Count == 1 && table.Rows.Count == 1 && string.IsNullOrEmpty(table.Rows[0].ItemArray[0].ToString()))
                    currentColumnIndx = 0;
                else
                    currentColumnIndx = table.Columns.Count;
            }

            // Copied so the appended column and written rows stay off the caller's table.
            dataTable = _dataRow.Table.Copy();

            // An index equal to the column count means no existing column was chosen. For example,
            // 3 columns give index 3 and a new string column named defaultColumneName followed by
            // "4".
            if (currentColumnIndx == table.Columns.Count)
            {
                string columnName = string.Format("{0}{1}", defaultColumneName, currentColumnIndx + 1);
                DataColumn col = new DataColumn(columnName, typeof(string));
                dataTable.Columns.Add(col);
            }

            // An existing mapping for the object is replaced by one holding a single field item
            // for the target column, so any text items it had are dropped.
            var dm = dataMappingListCollection.Where(datamap => datamap.TargetFieldName == _objectName).FirstOrDefault();
            if (dm != null)
            {
                var item = new DataMappingFieldItem(dataTable.Columns[currentColumnIndx].ColumnName, formattingTextStyle);
                var newItem = new DataMapping(_objectName);
                newItem.Items.Add(item);
                dataMappingListCollection.Remove(dm);
                dataMappingListCollection.Add(newItem);
            }

            // Must run after dataTable has its final columns, because the Row-direction count uses
            // its column count.
            setDefaultCount();
            // Subscribed before HandleSelection, so changes made to this list during the first
            // build reach the handler.
            serialSegments.CollectionChanged += new NotifyCollectionChangedEventHandler(serialSegments_CollectionChanged);
            // Set before HandleSelection because CreateSegmentFromContent reads it.
            IsVerticalized = _isVerticalized;
            // The whole document is passed as the second range so text outside the selection
            // becomes Fixed segments.
            if (textRange != null)
                HandleSelection(textRange, new TextRange(textRange.Start.DocumentStart, textRange.Start.DocumentEnd));
        }

        #endregion

        #region EventHandlers

        private void serialSegments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset skips the VariableSegments notice.
            if (e.Action != NotifyCollectionChangedAction.Reset)
                OnPropertyChanged("VariableSegments");

            // With one Variable segment or none, the mode is forced back to Simultaneous, and that
            // setter regenerates the table.
            if (VariableSegments.Count() <= 1)
            {
                SerializationType = ESerializationType.Simultaneous;
            }
        }

        private void newSegment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // In Simultaneous mode only a Count change on the SerializeOrder 0 segment has an
            // effect: it is copied to the other Variable segments and the table is rebuilt. Count
            // changes on other segments are ignored in that mode. In Sequential mode any Count
            // change rebuilds the table.
            if (e.PropertyName == "Count")
            {
                SerializationSegment changedSegment = sender as SerializationSegment;
                if (SerializationType == ESerializationType.Simultaneous)
                {
                    if (changedSegment.SerializeOrder == 0)
                    {
                        semultaneousCountUpdate(changedSegment.Count, changedSegment.SerializeOrder);
                        ApplySerialization();
                    }
                }
                else
                {
                    ApplySerialization();
                }
            }
            // Increment changes always rebuild, while SegmentType changes only refresh
            // VariableSegments.
            if (e.PropertyName == "Increment")
            {
                ApplySerialization();
            }
            if (e.PropertyName == "SegmentType")
            {
                OnPropertyChanged("VariableSegments");
            }

        }
        #endregion

        #region methods
        private void setDefaultCount()
        {
            // Counts the cells from the start cell to the end of the table, treating a table with
            // fewer than two rows as one row. Column direction uses the rows from currentRowIndx
            // down; Row direction multiplies those rows by the columns from currentColumnIndx
            // rightward. E.g. 10 rows, start row 3, 4 columns, start column 1: Column gives 7, Row
            // gives 7 × 3 = 21.
            int rows = dataTable.Rows.Count <= 1 ? 1 : dataTable.Rows.Count;
            if (Direction == ESerializationDirection.Column)
                DefaultCount = dataTable == null ? 1 : rows - currentRowIndx;
            else
                DefaultCount = dataTable == null ? 1 : ((rows - currentRowIndx) * (dataTable.Columns.Count - currentColumnIndx));
        }

        /// <summary>
        /// Rebuilds the list from the document: text before and after the selection becomes Fixed
        /// segments, and the selection becomes Variable. The three parts share one row counter, so
        /// rows keep counting across them. With no selection the split point is the document end,
        /// making every character Fixed. An empty document leaves the current list untouched.
        /// </summary>
        internal void HandleSelection(TextRange _selection, TextRange DocRange)
        {
            TextPointer selectionStart = null;
            TextPointer selectionEnd = null;
            if (_selection != null)
            {
                selectionStart = _selection.Start;
                selectionEnd = _selection.End;
            }
            else
            {
                selectionStart = DocRange.End;
                selectionEnd = DocRange.End;
            }
            TextPointer documentStart = DocRange.Start;
            TextPointer documentEnd = DocRange.End;
            String content = new System.Windows.Documents.TextRange(documentStart, documentEnd).Text;
            if (content.Length <= 0) return;
            var segmentList = new RangeObservableCollection<SerializationSegment>();
            int currentRowNum = 0;
            if (documentStart != null && documentStart.CompareTo(selectionStart) < 0)
            {
                TextRange textRange = new System.Windows.Documents.TextRange(documentStart, selectionStart);
                String text = textRange.Text;
                if (text.Length > 0)
                {
                    // removeSpace drops one space at the very start of the leading text.
                    CreateSegmentFromContent(text, segmentList, ESegmentType.Fixed, ref currentRowNum, true);
                }
            }
            if (selectionStart != null && selectionStart.CompareTo(selectionEnd) < 0)
            {
                TextRange textRange = new System.Windows.Documents.TextRange(selectionStart, selectionEnd);
                String text = textRange.Text;
                if (text.Length > 0)
                {
                    CreateSegmentFromContent(text, segmentList, ESegmentType.Variable, ref currentRowNum, false);
                }
            }
            if (selectionEnd != null && selectionEnd.CompareTo(documentEnd) <= 0)
            {
                TextRange textRange = new System.Windows.Documents.TextRange(selectionEnd, documentEnd);
                String text = textRange.Text;
                if (text.Length > 0)
                {
                    // removeSpace is passed only when no segment exists yet, i.e. when nothing
                    // preceded this trailing text.
                    CreateSegmentFromContent(text, segmentList, ESegmentType.Fixed, ref currentRowNum, segmentList.Count <= 0);
                }
            }

            //clear and set overflowsegmentlist
            serialSegments.Clear();
            // Installing the new list raises VariableSegments, and ApplySerialization then
            // regenerates serializedTable from it.
            serialSegments = segmentList;
            ApplySerialization();
        }

        /// <summary>
        /// Appends segments for content to segmentList and advances _rowOrder once per line feed,
        /// so the caller's counter carries into the next part. Character indices run on across
        /// rows: each new segment starts one past the largest endindx already in the list.
        /// </summary>
        private void CreateSegmentFromContent(string content, RangeObservableCollection<SerializationSegment> segmentList, ESegmentType _segmentType, ref int _rowOrder, bool removeSpace = false)
        {
            if (removeSpace)
            {
                if (content.IndexOf(" ") == 0)
                {
                    content = content.Substring(1, content.Length - 1);
                }
            }

            // Verticalized content loses its line breaks, so all of it stays on the current row.
            if (IsVerticalized)
                content = content.Replace("\r", "").Replace("\n", "");

            if (_segmentType == ESegmentType.Fixed)
            {
                // Fixed text becomes one segment per character. CR is skipped and LF moves to the
                // next row. A space that opens the content or a line is dropped and gets no index.
                char[] chars = content.ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                {
                    String s = chars[i].ToString();
                    if (s == "\r") continue;
                    if (s == "\n")
                    {
                        _rowOrder++;
                        continue;
                    }

                    if ((s == " ") && (i < 1 || chars[i - 1].ToString() == "\n")) continue;

                    int noStartEndIndx = getLastIndexofCharacter(segmentList);
                    Create_AddSegment(s, noStartEndIndx, noStartEndIndx, getOrderNumber(segmentList, _rowOrder), _segmentType, _rowOrder, ref segmentList);
                }
            }
            else
            {
                //this part will turn into Variable segments.It is Calculated separately.
                int newLinenumber = _rowOrder;
                int noStartEndIndx = 0;
                var variableString = content;

                // A selection without line feeds that Tools accepts as wholly Latin letters or
                // wholly numeric becomes one Variable segment as it is.
                bool isSegment = (!content.Contains('\n') & (Tools.IsLatinAlpha(content) || Tools.IsNumeric(content)));

                if (!isSegment)
                {
                    // Otherwise the scan looks for the earliest position whose remaining text,
                    // minus one trailing line break, passes the same test. Characters before it
                    // become Fixed segments, and the rest is gathered into variableString. E.g.
                    // for "A-12", if neither "A-12" nor "-12" passes but "12" does, "A" and "-"
                    // become Fixed and "12" the Variable segment.
                    if (content.Contains(" \r\n"))
                    {
                        // Dropping the space before each line break stops a trailing space on a
                        // line from failing the suffix test.
                        content = content.Replace(" \r\n", "\r\n");
                    }
                    char[] chars = content.ToCharArray();

                    for (int i = 0; i < chars.Length; i++)
                    {
                        String s = chars[i].ToString();
                        var textInIt = content.Substring(i, content.Length - i);//Getting the segment content
                        if (!isSegment)
                        {
                            // Only one final CRLF or LF is trimmed, so a suffix with a break
                            // inside still fails the line-feed test.
                            if (textInIt.Contains('\n') && textInIt.LastIndexOf('\n') == textInIt.Length - 1)//If there is only one return there is no need to check the rest of the characters
                            {
                                if (textInIt.Contains("\r\n") && textInIt.Length > 2 && textInIt.LastIndexOf("\r\n") == textInIt.Length - 2)
                                    textInIt = textInIt.Substring(0, textInIt.Length - 2);
                                else
                                    textInIt = textInIt.Substring(0, textInIt.Length - 1);
                            }
                            if ((!textInIt.Contains('\n') & (Tools.IsLatinAlpha(textInIt) || Tools.IsNumeric(textInIt))))
                            {
                                // variableString was seeded with the whole content; clearing it
                                // makes it collect only the qualifying suffix. isSegment stays
                                // true from here, so every later character joins it.
                                variableString = string.Empty;
                                isSegment = true;
                            }
                        }
                        if (s == "\r") continue;
                        if (s == "\n")
                        {
                            _rowOrder++;

                            // newLinenumber follows only breaks with more text after them, so a
                            // trailing break doesn't push the Variable segment onto an empty row.
                            if (textInIt.Length > 1)
                                newLinenumber = _rowOrder;

                            continue;
                        }

                        if (!isSegment)
                        {
                            noStartEndIndx = getLastIndexofCharacter(segmentList);
                            Create_AddSegment(s, noStartEndIndx, noStartEndIndx, getOrderNumber(segmentList, _rowOrder), ESegmentType.Fixed, _rowOrder, ref segmentList);
                        }
                        else
                        {
                            variableString += s;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(variableString))
                {
                    noStartEndIndx = getLastIndexofCharacter(segmentList);
                    // The Variable segment spans one index per character, starting one past the
                    // last index used. E.g. after Fixed segments ending at index 4, "12" gets
                    // startindx 5 and endindx 6.
                    Create_AddSegment(variableString, noStartEndIndx, noStartEndIndx + Math.Max(0, variableString.Length - 1), getOrderNumber(segmentList, newLinenumber), _segmentType, newLinenumber, ref segmentList);
                }
            }
        }

        private void Create_AddSegment(string content, int sIndx, int eIndx, int ordernumber, ESegmentType _segType, int _rowOrder, ref RangeObservableCollection<SerializationSegment> _segmentList)
        {
            // Fixed segments get defaultSegmentOrder, and Variable ones take the next free
            // SerializeOrder in the list being built. Count comes from DefaultCount via
            // CreteSegment, and the current mode is applied before the segment is added.
            int _serializeOrder = 0;
            if (_segType == ESegmentType.Variable)
            {
                _serializeOrder = getSerializeOrderNumber(_segmentList);
            }
            else
            {
                _serializeOrder = defaultSegmentOrder;
            }

            SerializationSegment seg = CreteSegment(content, sIndx, eIndx, ordernumber, _segType, _rowOrder, _serializeOrder);
            // CreteSegment returns null for content that is empty after CRLF removal.
            if (seg != null)
            {
                seg.SetSerializationType(SerializationType);
                _segmentList.Add(seg);
            }
        }

        /// <summary>
        /// Like the first overload, but the given Count replaces DefaultCount, as when a rebuilt
        /// Variable segment keeps its former count.
        /// </summary>
        private void Create_AddSegment(string content, int sIndx, int eIndx, int ordernumber, ESegmentType _segType, int _rowOrder, int Count, ref RangeObservableCollection<SerializationSegment> _segmentList)
        {
            int _serializeOrder = 0;
            if (_segType == ESegmentType.Variable)
            {
                _serializeOrder = getSerializeOrderNumber(_segmentList);
            }
            else
            {
                _serializeOrder = defaultSegmentOrder;
            }

            SerializationSegment seg = CreteSegment(content, sIndx, eIndx, ordernumber, _segType, _rowOrder, _serializeOrder);
            if (seg != null)
            {
                seg.SetCount(Count);
                seg.SetSerializationType(SerializationType);
                _segmentList.Add(seg);
            }
        }

        /// <summary>
        /// Takes both Count and SerializeOrder from the caller, so a rebuilt segment keeps its
        /// place in the Sequential nesting.
        /// </summary>
        private void Create_AddSegment(string content, int sIndx, int eIndx, int ordernumber, ESegmentType _segType, int _rowOrder, int Count, int serOrder, ref RangeObservableCollection<SerializationSegment> _segmentList)
        {
            SerializationSegment seg = CreteSegment(content, sIndx, eIndx, ordernumber, _segType, _rowOrder, serOrder);
            if (seg != null)
            {
                seg.SetCount(Count);
                seg.SetSerializationType(SerializationType);
                _segmentList.Add(seg);
            }
        }
        /// <summary>
        /// One full regeneration pass: it refreshes highlights, computes the strings, and writes
        /// them into a fresh copy of dataTable from (currentRowIndx, currentColumnIndx). Row
        /// direction moves right and wraps to column 0 of the next row, not back to the start
        /// column; Column direction moves down the start column. E.g. starting at row 2, column 3
        /// of a 4-column table, Row fills (2,3), (3,0), (3,1), while Column fills (2,3), (3,3),
        /// (4,3).
        /// </summary>
        public List<string> ApplySerialization()
        {
            SetSelectionToTextEditor();

            List<string> serializationList = null;
            var dt = dataTable.Copy();
            var results = Serialize();
            serializationList = results;
            int currentRow = currentRowIndx;
            int currentColumn = currentColumnIndx;
            foreach (var resultString in results)
            {
                // Each string moves at most one row past the last, so appending a single row
                // always suffices.
                if (currentRow == dt.Rows.Count)
                {
                    var newRow = dt.NewRow();
                    if (currentRow == dt.Rows.Count)
                        dt.Rows.Add(newRow);

                }
                dt.Rows[currentRow][currentColumn] = resultString;
                if (Direction == ESerializationDirection.Row)
                {
                    currentColumn++;
                    if (currentColumn == dt.Columns.Count)
                    {
                        currentColumn = 0;
                        currentRow++;
                    }
                }
                else
                {
                    currentRow++;
                }
            }
            serializedTable = dt;
            return serializationList;
        }

        public List<String> Serialize()
        {
            List<String> results;
            // Any mode other than Sequential takes the Simultaneous path.
            if (SerializationType == ESerializationType.Sequential)
                results = SequentialSerialization();
            else
                results = SimultaneousSerialization();

            return results;
        }

        private List<String> SequentialSerialization()
        {
            List<String> results = new List<string>();
            // Produces one string per combination of Variable steps. The segment with the lowest
            // SerializeOrder changes fastest, and all segments are reset to their original values
            // before each depth. The total is the product of the Variable counts, capped at 40000
            // by BuildStrings.
            IEnumerable<SerializationSegment> segList = serialSegments.Where(s => s.SegmentType == ESegmentType.Variable).OrderBy(s => s.SerializeOrder).Select(s => s);

            for (int iCurrent = 0; iCurrent < segList.Count(); iCurrent++)
            {
                foreach (SerializationSegment s in serialSegments)
                    s.CurrentValue = s.originalValue;
                BuildStrings(results, segList.ElementAt(0), iCurrent, segList); // first segment in the string first starts at 0.	
            }
            return results;
        }

        private List<String> SimultaneousSerialization()
        {
            List<String> results = new List<string>();
            // Lockstep mode: every segment is reset, then each pass concatenates all segments in
            // row and Order sequence, so two Variable segments with counts 3 and 5 give 5 strings.
            foreach (SerializationSegment s in serialSegments)
                s.CurrentValue = s.originalValue;
            for (int j = 0; j < SimultaneousIterations; j++)
            {
                int currentRow = 0;
                string currentResult = "";
                foreach (var v in serialSegments.OrderBy(s => s.RowOrder).ThenBy(s => s.Order))
                {
                    if (currentRow != v.RowOrder)
                    {
                        // A jump of more than one row, e.g. row 0 to row 2, adds one CRLF per row
                        // so empty lines survive.
                        for (int ii = 0; ii < v.RowOrder - currentRow; ii++)
                        {
                            currentResult += "\r\n";
                        }
                        currentRow = v.RowOrder;
                    }
                    // Pass 0 uses current values; later passes call IncrementFromCurrent on every
                    // segment, Fixed ones included.
                    if (j == 0)
                    {// don't increment back to the beginning.
                        currentResult += v.CurrentValue;
                    }
                    else
                    {
                        currentResult += v.IncrementFromCurrent();
                    }
                }
                results.Add(currentResult);
            }

            return results;
        }
        /// <summary>
        /// Recursively call method buildStrings incrementing only the first segment of the sequence.
        /// Current position is passed to keep track of the deepest position in the recursion.
        /// </summary>
        /// <param name="results">generated list of resulting strings</param>
        /// <param name="segFirst">first segment of the sequence</param>
        /// <param name="iCurrent">current position in the recursion</param>
        /// <param name="orderList">List of segments to process</param>
        private void BuildStrings(List<String> results, SerializationSegment segFirst, int iCurrent, IEnumerable<SerializationSegment> orderList)
        {
            SerializationSegment segment = orderList.ElementAt(iCurrent);
            // Depth 0 cycles only the first segment. Depth k steps the k-th segment from 1 to
            // Count-1, and for each step it cycles the first segment and reruns depths 1 to k-1,
            // so every lower combination reappears. With counts A 3, B 2, C 2: depth 0 gives 3
            // strings, depth 1 gives 3, and depth 2 gives 3 plus a depth-1 rerun of 3, for 12 =
            // 3×2×2.
            if (iCurrent == 0)
            {
                BuildStrings(results, segFirst);
                segFirst.setCurrentValue();
                return;
            }
            for (int i = 1; i < segment.Count; i++)
            {
                segment.IncrementFromInitial(i);
                BuildStrings(results, segFirst);//build result.

                if (iCurrent > 1)//Go through all combinations before increment the next segment further.
                {
                    for (int j = 1; j < iCurrent; j++)
                    {
                        BuildStrings(results, segFirst, j, orderList);
                    }
                }
            }
            // Restored so later depths start with this segment at its original value.
            segment.CurrentValue = segment.originalValue;
        }

        /// <summary>
        /// Increment first segment to generate a new string.
        /// </summary>
        /// <param name="results"></param>
        /// <param name="segFirst"></param>
        /// 
        private void BuildStrings(List<String> results, SerializationSegment segFirst)
        {
            // Emits segFirst.Count strings, one per step j of the first segment, with the other
            // segments at their current values. Only the very first string of the whole run uses
            // CurrentValue unchanged; later ones reposition the first segment through
            // IncrementFromInitial(j).
            for (int j = 0; j < segFirst.Count; j++)
            {
                string tempResult = "";
                int currentRow = 0;

                foreach (var v in serialSegments.OrderBy(s => s.RowOrder).ThenBy(s => s.Order))
                {
                    if (currentRow != v.RowOrder)
                    {
                        for (int ii = 0; ii < v.RowOrder - currentRow; ii++)
                        {
                            tempResult += "\r\n";
                        }
                        currentRow = v.RowOrder;
                    }
                    if (v.Equals(segFirst))
                    {
                        if (results.Count != 0)
                        {
                            tempResult += v.IncrementFromInitial(j);
                        }
                        else
                        {
                            tempResult += v.CurrentValue;
                        }
                    }
                    else
                    {
                        tempResult += v.CurrentValue;
                    }
                }
                //safeguard:restrict to 40000 results maximum.
                if (results.Count >= 40000)
                {
                    // The cap is checked before adding, so the list stops at 40000 strings and
                    // further calls add nothing.
                    break;
                }
                results.Add(tempResult);
            }
        }
        internal void PrepareToClose()
        {
            // Detaches from the list currently held in serialSegments.
            serialSegments.CollectionChanged -= serialSegments_CollectionChanged;
        }

        internal void RemoveTextItem_AddFieldItem()
        {
            // Removes the text items from the object's mapping. If no field item remains, it adds
            // one for the serializedTable column at currentColumnIndx, creating the mapping when
            // none exists. serializedTable must already be set by ApplySerialization.
            var dm = dataMappingListCollection.Where(datamap => datamap.TargetFieldName == objectName).FirstOrDefault();

            if (dm != null)
            {
                if (dm.Items != null && dm.Items.Count > 0)
                {
                    // Walking backwards keeps the remaining indices valid as items are removed.
                    for (int i = dm.Items.Count - 1; i >= 0; i--)
                    {
                        if (dm.Items[i] is DataMappingTextItem)
                            dm.Items.Remove(CurrentDataMapItems[i]);
                    }
                }
            }

            if (dm == null || dm.Items.Where(i => i is DataMappingFieldItem).Count() <= 0)
            {
                string fieldName = serializedTable.Columns[currentColumnIndx].ColumnName;
                var item = new DataMappingFieldItem(fieldName, formattingTextStyle);

                if (dm == null)
                {
                    var datamappingitems = new DataMappingList();
                    datamappingitems.Add(item);
                    var dmnew = new DataMapping(objectName, datamappingitems);
                    dataMappingListCollection.Add(dmnew);
                }
                else
                {
                    dm.Items.Add(item);
                }
            }
        }

        private void semultaneousCountUpdate(int _count, int Serializeorder)
        {
            // Applies one count to every Variable segment except the SerializeOrder 0 segment,
            // which supplies the value.
            IEnumerable<SerializationSegment> multiSegments =
                    serialSegments.Where(s => s.SegmentType == ESegmentType.Variable && s.SerializeOrder != 0).OrderBy(s => s.RowOrder).ThenBy(s => s.SerializeOrder);
            foreach (SerializationSegment v in multiSegments)
            {
                v.SetCount(_count);
            }
        }

        private int getOrderNumber(RangeObservableCollection<SerializationSegment> segmentList, int rowNum)
        {
            // Next free position in a row: one past the highest Order on that row, or 0 for an
            // empty row. E.g. Orders 0 to 3 on row 1 give 4.
            int ordernumber = 0;
            if (segmentList.Count > 0)
            {
                if (segmentList.Where(s => s.RowOrder == rowNum).Count() > 0)
                {
                    ordernumber = segmentList.Where(s => s.RowOrder == rowNum).Max(s => s.Order) + 1;
                }
            }
            return ordernumber;
        }

        private int getSerializeOrderNumber(RangeObservableCollection<SerializationSegment> segmentList)
        {
            // Next Variable SerializeOrder: one past the highest among Variable segments, or 0 for
            // the first.
            int ordernumber = 0;
            if (segmentList.Where(s => s.SegmentType == ESegmentType.Variable).Count() > 0)
            {
                ordernumber = segmentList.Where(s => s.SegmentType == ESegmentType.Variable).Max(s => s.SerializeOrder) + 1;
            }
            return ordernumber;
        }

        private int getLastIndexofCharacter(RangeObservableCollection<SerializationSegment> segmentList)
        {
            // Next free character index across the whole list: one past the largest endindx, or 0
            // when the list is empty. Indices don't restart per row.
            int nStartEndIndx = 0;
            if (segmentList.Count > 0)
            {
                nStartEndIndx = segmentList.Max(s => s.endindx) + 1;
            }
            return nStartEndIndx;
        }

        public SerializationSegment CreteSegment(string content, int stIndx, int endindx, int ordernumber, ESegmentType segmentType, int RowIndx, int _serializeOrder)
        {
            // Strips CRLF pairs when the content holds a line feed and returns null if nothing is
            // left. Otherwise the segment gets DefaultCount and its PropertyChanged is hooked to
            // newSegment_PropertyChanged before the caller adds it.
            SerializationSegment seg = null;
            if (content.Contains('\n'))
            {
                content = content.Replace("\r\n", "");
            }
            if (content.Length > 0)
            {
                seg = new SerializationSegment(content, stIndx, endindx, ordernumber, _serializeOrder, segmentType, RowIndx);
                if (seg != null)
                {
                    seg.Count = DefaultCount;
                    seg.PropertyChanged += new PropertyChangedEventHandler(newSegment_PropertyChanged);
                }
            }
            return seg;
        }

        internal void AddSegment(int characterindex)
        {
            // Promotes the Fixed character at characterindex to Variable, unless five Variable
            // segments exist or no Fixed segment starts there. It gets the next SerializeOrder and
            // the current mode. Its Count is taken from the first Variable segment in list order,
            // so counts stay aligned, or DefaultCount when it is the first.
            if (serialSegments.Where(s => s.SegmentType == ESegmentType.Variable).Count() >= maxSegment)
            {
                return;//don't add segment if there is too many.
            }

            var segment = serialSegments.Where(s => s.startindx == characterindex && s.SegmentType == ESegmentType.Fixed).FirstOrDefault();
            if (segment == null)
            {
                return;
            }
            var firstVariableSegment = serialSegments.Where(s => s.SegmentType == ESegmentType.Variable).FirstOrDefault();
            segment.SetToVariableSegment(getSerializeOrderNumber(serialSegments));
            segment.SetSerializationType(SerializationType);
            if (firstVariableSegment != null)
            {
                segment.Count = firstVariableSegment.Count;
            }
            else
            {
                segment.Count = DefaultCount;
            }
            // Removing before adding leaves exactly one subscription, since CreteSegment already
            // hooked this handler.
            segment.PropertyChanged -= newSegment_PropertyChanged;
            segment.PropertyChanged += new PropertyChangedEventHandler(newSegment_PropertyChanged);

            OnPropertyChanged("VariableSegments");

            ApplySerialization();
        }

        public void removeSegment(SerializationSegment removesegment)
        {
            // Demotes a Variable segment, and in both branches later Variable SerializeOrders
            // close the gap. A multi-character segment is replaced by one Fixed segment per
            // character at its indices, with later segments on its row moved right. A single
            // character just turns Fixed in place. Either way its PropertyChanged is unhooked and
            // the table regenerated.
            if (removesegment != null)
            {
                removesegment.PropertyChanged -= newSegment_PropertyChanged;
                if (removesegment.originalValue.Length > 1)
                {
                    SerializationSegment segment = removesegment.Clone();
                    serialSegments.Remove(removesegment);
                    foreach (var s in serialSegments.Where(s => s.SerializeOrder > segment.SerializeOrder && s.SegmentType == ESegmentType.Variable).OrderBy(s => s.SerializeOrder))
                    {
                        s.setSerializationOrder(s.SerializeOrder - 1);
                    }
                    char[] chars = segment.originalValue.ToCharArray();
                    // Later segments on the row shift to make room. E.g. a 3-character segment at
                    // Order 2 moves the following ones to 5, 6 and on, while its characters take
                    // 2, 3 and 4.
                    int orderIndex = segment.Order + chars.Length;
                    foreach (var item in serialSegments.Where(s => s.Order > segment.Order && s.RowOrder == segment.RowOrder).OrderBy(s => s.Order))
                    {
                        item.Order = orderIndex;
                        orderIndex++;
                    }
                    for (int i = 0; i < chars.Length; i++)
                    {
                        var chrstr = chars[i].ToString();
                        SerializationSegment newSegment = CreteSegment(chrstr, segment.startindx + i, segment.startindx + i, segment.Order + i, ESegmentType.Fixed, segment.RowOrder, defaultSegmentOrder);
                        serialSegments.Add(newSegment);
                    }
                }
                else
                {
                    foreach (var s in serialSegments.Where(s => s.SerializeOrder > removesegment.SerializeOrder && s.SegmentType == ESegmentType.Variable).OrderBy(s => s.SerializeOrder))
                    {
                        s.setSerializationOrder(s.SerializeOrder - 1);
                    }
                    removesegment.SetToFixedSegment();
                }
                OnPropertyChanged("VariableSegments");
                ApplySerialization();
            }
        }

        internal void ReorderSerializationOrder(SerializationSegment segment, int newOrder, double direction)
        {
            // Moving back (direction < 0) pushes the orders in [newOrder, currentOrder) up by one,
            // capped at maxSegment. Moving forward pulls those in (currentOrder, newOrder] down by
            // one. E.g. with orders 0 to 3, moving 3 to 1 turns 1 into 2 and 2 into 3. The table
            // is not regenerated here.
            int currentOrder = segment.SerializeOrder;
            if (direction < 0)
            {
                foreach (SerializationSegment s in serialSegments.Where(s => s.SegmentType == ESegmentType.Variable && s.SerializeOrder >= newOrder && s.SerializeOrder < currentOrder).OrderBy(s => s.SerializeOrder))
                {
                    s.setSerializationOrder(Math.Min(s.SerializeOrder + 1, maxSegment));
                }
                segment.setSerializationOrder(newOrder);
            }
            else
            {
                foreach (SerializationSegment s in serialSegments.Where(s => s.SegmentType == ESegmentType.Variable && s.SerializeOrder > currentOrder && s.SerializeOrder <= newOrder).OrderBy(s => s.SerializeOrder))
                {
                    s.setSerializationOrder(s.SerializeOrder - 1);
                }
                segment.setSerializationOrder(newOrder);
            }
        }
        internal double HandleSegmentChanging(SerializationSegment serializationSegment, SegmentChangeData segmentChangeData)
        {
            // A growing drag counts as positive, a shrinking one as negative. If the new length
            // would pass maxSegment, maxSegment - count is returned instead of IndexDiff. E.g.
            // length 4 growing by 3 would give 7, so 1 is returned.
            double trueDiff = segmentChangeData.IsAdded ? segmentChangeData.IndexDiff : (-segmentChangeData.IndexDiff);
            int count = serializationSegment.endindx - serializationSegment.startindx + 1;
            double changedDiff = segmentChangeData.IndexDiff;
            if (count + trueDiff > maxSegment)
                changedDiff = maxSegment - count;
            return changedDiff;
        }
        internal void HandleSegmentChanged(SerializationSegment serializationSegment, SegmentChangeData segmentChangeData)
        {
            // Rebuilds the list after an edge of serializationSegment is dragged by IndexDiff
            // characters, rounded to a whole number; a zero step only refreshes VariableSegments.
            // Segments are walked row by row in Order. Those not involved are cloned with fresh
            // Orders, and those absorbed or released are merged or split. procState holds the
            // SerializeOrder of the last Variable segment passed, so the rebuilt segment keeps its
            // place.
            var roundInt = Convert.ToInt32(Math.Round(segmentChangeData.IndexDiff));
            if (roundInt == 0)
            {
                OnPropertyChanged("VariableSegments");
                return;
            }
            int indexDiffPositive = roundInt;
            RangeObservableCollection<SerializationSegment> newSerialSegments = new RangeObservableCollection<SerializationSegment>();
            SerializationSegment splitSegment = serializationSegment.Clone();
            int startInt = splitSegment.startindx;
            int endInt = splitSegment.endindx;
            string value = string.Empty;
            int currentStartInt = startInt;
            int currentEndInt = endInt;
            bool added = false;
            bool addSegment = false;
            int maxRow = serialSegments.Max(s => s.RowOrder);

            int procState = -1;

            var orderSegList = serialSegments.OrderBy(s => s.RowOrder).ThenBy(s => s.Order).ToList();

            for (int rownum = 0; rownum <= maxRow; rownum++)
            {
                foreach (var s in orderSegList.Where(s => s.RowOrder == rownum).OrderBy(s => s.Order).ToList())
                {
                    if (s.SegmentType == ESegmentType.Variable)
                    {
                        procState = s.SerializeOrder;
                    }
                    if (segmentChangeData.IsAdded)
                    {
                        // Growing left joins the segments from startindx - IndexDiff up to the
                        // segment itself, and the result spans currentStartInt to the old end.
                        // E.g. Fixed "B" at 1 followed by Variable "12" at 2–3, grown left by 1,
                        // gives Variable "B12" at 1–3.
                        if (segmentChangeData.IsLeft)
                        {
                            if (s.startindx == Math.Max(0, startInt - indexDiffPositive))// contact the previous segment
                            {
                                value = s.originalValue;
                                currentStartInt = (int)Math.Max(0, startInt - indexDiffPositive);
                            }
                            else if (s.startindx > currentStartInt && s.startindx < startInt)// beyond the previous segment
                            {
                                value = value + s.originalValue;
                            }
                            else if (s.startindx == startInt)//contact the begining of this segment
                            {
                                value = value + s.originalValue;
                                addSegment = true;
                            }
                            else//after this segment
                            {
                                added = true;
                            }
                        }
                        else
                        {
                            // Growing right starts the run with the segment's own value and
                            // appends segments up to endindx + IndexDiff. The merged segment is
                            // emitted on reaching the last of them. E.g. "12" at 0–1 grown by 2
                            // absorbs "A" at 2 and "B" at 3 into "12AB" at 0–3.
                            if (s.startindx == Math.Max(0, startInt))//contact this segment
                            {
                                value = s.originalValue;
                                currentEndInt = (int)s.endindx + indexDiffPositive;
                            }
                            else if (s.startindx > endInt && s.startindx < currentEndInt)//beyond this segment
                            {
                                value = value + s.originalValue;
                            }
                            else if (s.startindx == currentEndInt)//contact the next segment
                            {
                                value = value + s.originalValue;
                                addSegment = true;
                            }
                            else//other segments
                            {
                                added = true;
                            }
                        }
                    }
                    else
                    {
                        // Shrinking touches only the dragged segment; every other segment is
                        // copied.
                        if (s.startindx == startInt)
                        {
                            if (segmentChangeData.IsLeft)
                            {
                                // Shrinking left turns the first IndexDiff characters into Fixed
                                // segments at their own indices and emits the remainder from
                                // startindx + IndexDiff. E.g. "1234" at 0–3 shrunk by 1 gives
                                // Fixed "1" at 0 and "234" at 1–3.
                                currentStartInt = (int)(startInt + indexDiffPositive);
                                string orininalValue = splitSegment.originalValue;
                                value = orininalValue.Substring((int)indexDiffPositive);

                                for (int i = 0; i < indexDiffPositive; i++)
                                {
                                    Create_AddSegment(orininalValue.Substring(i, 1).ToString(), startInt + i, startInt + i, getOrderNumber(newSerialSegments, splitSegment.RowOrder), ESegmentType.Fixed, splitSegment.RowOrder, ref  newSerialSegments);
                                }
                                addSegment = true;
                            }
                            else
                            {
                                // Shrinking right keeps the characters up to endindx - IndexDiff,
                                // and the cut characters follow as Fixed segments at the next free
                                // indices. E.g. "1234" at 0–3 shrunk by 1 gives "123" at 0–2, then
                                // Fixed "4".
                                currentEndInt = (int)(endInt - indexDiffPositive);
                                string originalValue = splitSegment.originalValue;
                                value = originalValue.Substring(0, Math.Min(originalValue.Length, currentEndInt - startInt + 1));
                                if (procState != -1)
                                {
                                    // This overload takes the count, so the shrunk segment
                                    // keeps splitSegment.Count.
                                    Create_AddSegment(value, currentStartInt, currentEndInt, getOrderNumber(newSerialSegments, splitSegment.RowOrder), splitSegment.SegmentType, splitSegment.RowOrder, splitSegment.Count, procState, ref  newSerialSegments);
                                }
                                else
                                {
                                    Create_AddSegment(value, currentStartInt, currentEndInt, getOrderNumber(newSerialSegments, splitSegment.RowOrder), splitSegment.SegmentType, splitSegment.RowOrder, ref  newSerialSegments);
                                }
                                for (int i = (int)indexDiffPositive; i > 0; i--)
                                {
                                    int index = getLastIndexofCharacter(newSerialSegments);
                                    Create_AddSegment(originalValue.Substring(originalValue.Length - i, 1).ToString(), index, index, getOrderNumber(newSerialSegments, splitSegment.RowOrder), ESegmentType.Fixed, splitSegment.RowOrder, ref  newSerialSegments);
                                }
                            }
                        }
                        else
                        {
                            added = true;
                        }
                    }

                    if (addSegment)
                    {
                        if (procState != -1)
                        {
                            Create_AddSegment(value, currentStartInt, currentEndInt, getOrderNumber(newSerialSegments, splitSegment.RowOrder), splitSegment.SegmentType, splitSegment.RowOrder, splitSegment.Count, procState, ref  newSerialSegments);
                        }
                        else
                        {
                            Create_AddSegment(value, currentStartInt, currentEndInt, getOrderNumber(newSerialSegments, splitSegment.RowOrder), splitSegment.SegmentType, splitSegment.RowOrder, splitSegment.Count, ref  newSerialSegments);
                        }
                        addSegment = false;
                    }

                    if (added)
                    {
                        // Copies keep their content and indices but take the next Order on their
                        // row in the new list.
                        var newSegment = s.Clone();
                        newSegment.Order = getOrderNumber(newSerialSegments, newSegment.RowOrder);
                        newSerialSegments.Add(newSegment);
                        added = false;
                    }
                }
            }

            // The new list replaces the old one, and ApplySerialization redraws highlights from
            // it.
            serialSegments = newSerialSegments;

            ApplySerialization();
        }

        private void SetSelectionToTextEditor()
        {
            // Collects one rectangle per Variable segment in SerializeOrder and passes them to
            // LabelEditFrameMediator for display. Does nothing without an edit box.
            if (serializingOverflowMapEditBox == null) return;
            List<Rect> selectRects = new List<Rect>();
            foreach (SerializationSegment s in serialSegments.Where(s => s.SegmentType == ESegmentType.Variable).OrderBy(s => s.SerializeOrder).ToList())
            {
                selectRects.Add(SetSelection(s));
            }
            LabelEditFrameMediator.Instance.displayHighlight(selectRects);
        }

        internal void HighlightSelection(SerializationSegment seg)
        {
            // Highlights a single segment on its own.
            if (serializingOverflowMapEditBox == null) return;
            LabelEditFrameMediator.Instance.HighlightSelectedSegment(SetSelection(seg));
        }

        private Rect SetSelection(SerializationSegment seg)
        {
            // Maps a segment's character indices to a screen rectangle by walking insertion
            // positions from the document start. The result runs from the start character's
            // top-left to the bottom-right of the position after the last character, or covers
            // only the start when that position doesn't exist.
            Rect TextSelectionRect = Rect.Empty;
            if (serializingOverflowMapEditBox == null) return TextSelectionRect;
            int segStart = seg.startindx;
            int segend = seg.endindx;

            TextPointer selectionStart = serializingOverflowMapEditBox.Document.ContentStart;
            // Segment indices skip line breaks, so adding RowOrder gives one extra step per
            // earlier row to cross the break between rows.
            segStart = segStart + seg.RowOrder;
            segend = segend + seg.RowOrder;
            selectionStart = selectionStart.GetNextInsertionPosition(LogicalDirection.Forward);
            Rect sptr = Rect.Empty;
            Rect eptr = Rect.Empty;
            if (selectionStart != null)
            {
                for (int ii = 0; ii < segStart; ii++)
                {
                    if (selectionStart == null)
                    {
                        break;
                    }
                    selectionStart = selectionStart.GetNextInsertionPosition(LogicalDirection.Forward);
                }
                if (selectionStart != null)
                {
                    sptr = selectionStart.GetCharacterRect(LogicalDirection.Forward);
                }
            }
            // The end begins one position past the start and walks segend - segStart more, landing
            // just after the last character. E.g. indices 5–6 take one further step from the
            // position after character 5.
            TextPointer selectionEnd = selectionStart != null ? selectionStart.GetNextInsertionPosition(LogicalDirection.Forward) : null;
            if (selectionEnd != null)
            {
                for (int ii = 0; ii < segend - segStart; ii++)
                {
                    if (selectionEnd == null)
                    {
                        break;
                    }
                    selectionEnd = selectionEnd.GetNextInsertionPosition(LogicalDirection.Forward);
                }
                if (selectionEnd != null)
                {
                    eptr = selectionEnd.GetCharacterRect(LogicalDirection.Forward);
                }
            }
            if (eptr != Rect.Empty)
            {
                TextSelectionRect = new Rect(new Point(sptr.Left, sptr.Top), new Point(eptr.Right, eptr.Bottom));
            }
            else
            {
                TextSelectionRect = new Rect(new Point(sptr.Left, sptr.Top), new Point(sptr.Right, sptr.Bottom));
            }

            return TextSelectionRect;
        }
        #endregion

        /// <summary>
        /// In
        /// </summary>
        /// 
        private bool IsVerticalized
        {
            // Read by CreateSegmentFromContent; only the constructor sets it, before
            // HandleSelection runs.
            get
            {
                return verticalized;
            }
            set
            {
                verticalized = value;
            }
        }

    }
}
