using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using DataColumn = DYMO.LabelAPI.DataColumn;
using DataRow = DYMO.LabelAPI.DataRow;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Defines a data table associated with this label used to populate label objects
    /// </summary>
    public class DataTable : IDYMOCloneable, IEquatable<DataTable>, IDYMOXMLSerializable
    {
        #region Constants
        private const string DATA_TABLE = "DataTable";
        private const string COLUMNS = "Columns";
        private const string ROWS = "Rows";
        #endregion

        #region Properties

        /// <summary>
        /// Gets the collection of data columns defining the order and fields for each data table row
        /// </summary>
        public EnumerableCollection<DataColumn> Columns { get; private set; }

        /// <summary>
        /// Gets the collection of data rows containing field values for each data column
        /// </summary>
        public EnumerableCollection<DataRow> Rows { get; private set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Instantiates a new instance of a data table object
        /// </summary>
        public DataTable()
        {
            // Rows start empty so columns can be added; the handler blocks column changes once
            // rows exist.
            Columns = new EnumerableCollection<DataColumn>();
            this.Rows = new EnumerableCollection<DataRow>();
            this.Columns.CollectionChanged += Columns_CollectionChanged;
        }

        /// <summary>
        /// Instantiates a new instance of a data table object from the given reader containing valid xml data for this type
        /// </summary>
        public DataTable(XmlReader reader) : this()
        {
            Deserialize(reader);
        }

        #endregion

        #region Functions
        /// <summary>
        /// Creates a new instance of a row
        /// </summary>
        /// <returns>A newly instantiated row object with the correct field definitions</returns>
        public DataRow NewRow()
        {
            // The row takes the current columns; it is not added to Rows.
            return new DataRow(this.Columns);
        }

        #endregion

        #region IDYMOCloneable Members

        /// <summary>
        /// Clones the current data table and all contained classes
        /// </summary>
        /// <returns>An exact duplicate of this table with no object references</returns>
        public object Clone()
        {
            DataTable clonedTable = new DataTable();
            // clone columns
            foreach (DataColumn col in this.Columns)
            {
                // Columns must all be added before any row, since column changes throw once rows
                // exist.
                clonedTable.Columns.Add(new DataColumn(col.ColumnName));
            } 

            // clone rows
            foreach (DataRow row in this.Rows)
            {
                DataRow clonedRow = clonedTable.NewRow();
                // Copying by name works because the cloned columns keep the source names.
                row.CopyTo(clonedRow);
                clonedTable.Rows.Add(clonedRow); 
            }
            return clonedTable;
        }
        #endregion

        #region IDYMOXMLSerializable Members

        /// <summary>
        /// Seralizes this data table using the given xml writer to a valid xml schema for this type
        /// </summary>
        /// <param name="writer">xml writer</param>
        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(DYMO.LabelAPI.DataTable.DATA_TABLE); // <DataTable>
            writer.WriteStartElement(COLUMNS);                 // <Columns>
            if (this.Columns.Count > 0)
            {
                foreach (var column in this.Columns)
                {
                    column.Serialize(writer);                       // <Column>...</Column>
                }
            }
            else
            {
                // An empty element is written so the reader still finds matching start and end
                // tags.
                writer.WriteValue(string.Empty);
            }
            writer.WriteEndElement();                          // </Columns>
            writer.WriteStartElement(ROWS);                    // <Rows>
            if (this.Rows.Count > 0)
            {
                foreach (var row in this.Rows)
                {
                    row.Serialize(writer);                          // <Row>...</Row>
                }
            }
            else
            {
                writer.WriteValue(string.Empty);
            }
            writer.WriteEndElement();                          // </Rows>
            writer.WriteEndElement();                          // </DataTable>
        }

        /// <summary>
        /// Deserializes the given reader containing valid data xml to valid object instances of this type
        /// </summary>
        /// <param name="reader">Xml reader</param>
        public void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(DYMO.LabelAPI.DataTable.DATA_TABLE);     // <DataTable>
            reader.ReadStartElement(COLUMNS);                     // <Columns>
            // Columns are read before rows so each new row gets the full column set.
            while (reader.IsStartElement(DYMO.LabelAPI.DataColumn.DATA_COLUMN))
            {
                this.Columns.Add(new DataColumn(reader));
            }
            reader.ReadEndElement();                              // </Columns>
            reader.ReadStartElement(ROWS);                        // <Rows> 
            while (reader.IsStartElement(DYMO.LabelAPI.DataRow.DATA_ROW))
            {
                DataRow row = this.NewRow();
                row.Deserialize(reader);
                this.Rows.Add(row);
            }
            reader.ReadEndElement();                              // </Rows>
            reader.ReadEndElement();                              // </DataTable>
        }

        #region IEquatable<DataTable> Members

        /// <summary>
        /// Checks if the given table contains the same data as the current instance of this class
        /// </summary>
        /// <param name="other">Object to checck against this instance</param>
        /// <returns>True if both objects reference the same data, otherwise returns false</returns>
        public bool Equals(DataTable other)
        {
            // Compares counts first, then each field by column name and row position; column order
            // is not compared.
            bool equal = true;

            try
            {
                if((this.Columns.Count != other.Columns.Count) || (this.Rows.Count != other.Rows.Count))
                {
                    equal = false;
                    return equal;
                }
                for (int r = 0; r < this.Rows.Count; ++r)
                {
                    foreach (DataColumn col in this.Columns)
                    {
                        // Throws DataException when the other table lacks a column name, caught
                        // below as not equal.
                        if (this.Rows[r][col.ColumnName] != other.Rows[r][col.ColumnName])
                        {
                            equal = false;
                            // Leaves only the inner loop; the outer loop keeps running but the
                            // result stays false.
                            break;
                        }
                    }
                }
            }
            catch (DataException)
            {
                // the columns and rows don't line up, assume not equal and return false.
                equal = false;
            }
          

            return equal;
        }

        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event handler on changes to columns
        /// </summary>
        /// <param name="sender">Sender of this event message</param>
        /// <param name="e">Arguments pertaining to the event</param>
        void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs after the collection changed, so the change has already been applied when this
            // throws.
            if (this.Rows.Count > 0)
            {
                throw new DataException(@"Columns cannot be modified if the DataTable is not empty", DataException.EDataErrorType.Invalid);
            }
        }

        #endregion
    }
}
