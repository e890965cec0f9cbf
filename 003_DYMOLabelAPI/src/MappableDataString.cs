/*
 * Supplies a DataString whose text is taken from one named column of a DataTable row. MapData
 * copies that cell into Text and falls back to empty text when the cell cannot be read. Only the
 * column name is compared, serialized and restored, while Clone also carries over the current
 * Text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public class MappableDataString : DataString, IDataMappable
    {
        public const string MAPPABLE_DATA_STRING = "MappableDataString";

        public string ColumnName { get; private set; }

        public MappableDataString() : base(string.Empty)
        {
        }

        /// <summary>
        /// Text starts empty and stays so until MapData fills it.
        /// </summary>
        public MappableDataString(string columnName) : base(string.Empty)
        {
            ColumnName = columnName;
        }

        public void MapData(DataTable dataTable, int rowIndex)
        {
            try
            {
                // A null table throws NullReferenceException, a bad row index
                // IndexOutOfRangeException, and an unknown column ArgumentException; a null column
                // name throws ArgumentNullException, which the ArgumentException handler also
                // catches. In every one of these cases Text becomes empty.
                this.Text = dataTable.Rows[rowIndex][this.ColumnName];
            }
            catch (DataException)
            {
                this.Text = string.Empty;
            }
            catch (NullReferenceException)
            {
                this.Text = string.Empty;
            }
            catch (ArgumentException)
            {
                this.Text = string.Empty;
            }
            catch (IndexOutOfRangeException)
            {
                this.Text = string.Empty;
            }

        }

        public IEnumerable<string> GetMappedColumns()
        {
            // Always a one-element list, even when ColumnName is null.
            return new List<string> { this.ColumnName };
        }

        /// <summary>
        /// The column is fixed by the constructor or by Deserialize; AddMapping and ClearMappings
        /// leave it as it is.
        /// </summary>
        public void AddMapping(string columnName)
        {
        }

        public void ClearMappings()
        {
        }

        public void RemoveMapping(string columnName)
        {
            throw new NotSupportedException();
        }

        public override bool Equals(object obj)
        {
            MappableDataString dataString = obj as MappableDataString;
            if (dataString == null)
            {
                return false;
            }

            // The exact type must match, so an instance of a derived type with the same column
            // compares unequal.
            if (!this.GetType().Equals(dataString.GetType()))
            {
                return false;
            }

            // Text is not compared, so two instances on the same column are equal even after being
            // mapped to different rows.
            return (this.ColumnName == dataString.ColumnName);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        public override void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(MAPPABLE_DATA_STRING);
            // Example: column "Name" is written as <MappableDataString>Name</MappableDataString>.
            writer.WriteValue(this.ColumnName);
            writer.WriteEndElement();
            
        }

        public override void Deserialize(XmlReader reader)
        {
            // This overload checks the element's local name and empty namespace, then moves the
            // reader past the end tag.
            this.ColumnName = reader.ReadElementContentAsString(MAPPABLE_DATA_STRING, string.Empty);
        }
        
        public override object Clone()
        {
            return new MappableDataString(ColumnName)
            {
                Text = this.Text
            };
        }
    }
}
