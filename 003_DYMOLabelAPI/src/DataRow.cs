using DYMO.CrossPlatform.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DataColumn = DYMO.LabelAPI.DataColumn;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Class containing field values for mapped data
    /// </summary>
    public class DataRow : IDYMOXMLSerializable
    {
        #region Constants
        /// <summary>
        /// Element names for a row and for each of its values in table XML.
        /// </summary>
        internal const string DATA_ROW = "DataRow";
        private const string VALUE = "Value";
        #endregion

        #region Members

        /// <summary>
        /// Keys are the table's column instances, in the order the row was created from them.
        /// </summary>
        private Dictionary<DataColumn, String> _rowData;

        #endregion

        #region Constructor
        /// <summary>
        /// Instantiates a new instance of this type using the given collection of mapping columns.
        /// </summary>
        /// <param name="columns">Collection of mapping columns defining fields for the data row</param>
        internal DataRow(IEnumerable<DataColumn> columns)
        {
            _rowData = new Dictionary<DataColumn, string>();
            foreach (DataColumn col in columns)
            {
                // Every field starts as null until set.
                _rowData.Add(col, null);
            }
        }
        #endregion

        #region Indexor

        /// <summary>
        /// Defines an indexor to set and access row data values based on given column name index
        /// </summary>
        /// <param name="columnName">Name of the column to select</param>
        /// <returns>String value for the selected data row field</returns>
        public string this[string columnName]
        {
            get
            {
                DataColumn col = CheckColumnNameExists(columnName);
                return _rowData[col];
            }
            set
            {
                DataColumn col = CheckColumnNameExists(columnName);
                _rowData[col] = value;
            }
        }

        /// <summary>
        /// Defines an indexor to set and access row data values based on a data column instance
        /// </summary>
        /// <param name="column">Data column defining the column to get/set value</param>
        /// <returns>String value for the selected data row field</returns>
        public string this[DataColumn column]
        {
            get
            {
                CheckDataColumnExists(column);
                return _rowData[column];
            }
            set
            {
                CheckDataColumnExists(column);
                _rowData[column] = value;
            }
        }

        /// <summary>
        /// Defines an indexor to set and access row data values based on a data column index position
        /// </summary>
        /// <param name="index">Index position of the column to select</param>
        /// <returns>String value for the selected data row field</returns>
        public string this[int index]
        {
            get
            {
                DataColumn col = CheckIndexExists(index);
                return _rowData[col];
            }
            set
            {
                DataColumn col = CheckIndexExists(index);
                _rowData[col] = value;
            }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Copies the current data row field values to the given data row instance
        /// </summary>
        /// <param name="row">row field values to receive the current row's data</param>
        public void CopyTo(DataRow row)
        {
            // Copies by column name, so the target row must have columns with the same names.
            foreach (var rowField in this._rowData.Keys)
            {
                row[rowField.ColumnName] = this[rowField];
            }
        }
        /// <summary>
        /// Checks if the given data column exists for this data row
        /// </summary>
        /// <param name="c">Data column to check is a valid field of this row</param>
        private void CheckDataColumnExists(DataColumn c)
        {
            if (!_rowData.ContainsKey(c))
            {
                throw new DataException("Specified column does not exist", DataException.EDataErrorType.Invalid);
            }
        }

        /// <summary>
        /// Checks if the given data column index is within the collection's range of valid indexes
        /// </summary>
        /// <param name="index">Index into of the data column to verify is valid for this row</param>
        /// <returns>A data column instance</returns>
        private DataColumn CheckIndexExists(int index)
        {
            // Valid indexes are 0 to count - 1.
            if (index >= _rowData.Count || index < 0)
            {
                throw new DataException("Specified column index does not exist", DataException.EDataErrorType.Invalid);
            }
            // Relies on the dictionary enumerating keys in insertion order, which it does while
            // entries are only added and never removed.
            return _rowData.Keys.ElementAt(index);
        }


        /// <summary>
        /// Checks if the given column name is valid for this row
        /// </summary>
        /// <param name="name">Name of the data column to verify is valid for this row</param>
        /// <returns>A data column instance</returns>
        private DataColumn CheckColumnNameExists(string name)
        {
            DataColumn column = _rowData.Keys.Where(p => p.ColumnName == name).FirstOrDefault();
            if (column == null)
            {
                throw new DataException("Specified column name does not exist", DataException.EDataErrorType.Invalid);
            }
            return column;
        }
        #endregion

        #region IDYMOXMLSerializable Members

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(DATA_ROW);
            //write row values as they are writtend in roworder. so when we deserialize, we can
            //just create a row object with the data table and then read elements at appropriate indexes
            foreach (string rowValue in _rowData.Values)
            {
                writer.WriteElementString(VALUE, rowValue);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Values are matched to columns by position, so they must be in column order; more values
        /// than columns makes ElementAt throw.
        /// </summary>
        public void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(DATA_ROW);
            int i = 0;
            while (reader.IsStartElement(VALUE))
            {
                // Fields with no matching value element keep their null.
                DataColumn col = _rowData.Keys.ElementAt(i);
                _rowData[col] = reader.ReadElementContentAsString(VALUE, string.Empty);
                ++i;
            }
            reader.ReadEndElement();
        }

        #endregion

        
    }
}
