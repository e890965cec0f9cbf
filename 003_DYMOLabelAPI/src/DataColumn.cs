using DYMO.CrossPlatform.Common.Interfaces;
using System.Linq;
using System.Xml;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Class for defining a single data column source name
    /// </summary>
    public class DataColumn : IDYMOXMLSerializable
    {
        #region Constants
        /// <summary>
        /// Element name used for a column in table XML.
        /// </summary>
        internal const string DATA_COLUMN = "DataColumn";

        #endregion

        #region Properties
        /// <summary>
        /// Gets the name of this mapping column
        /// </summary>
        public string ColumnName { get; private set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Instantiates a new instance of this class from an xml reader
        /// </summary>
        /// <param name="reader">Xml reader containing valid xml of this class type</param>
        internal DataColumn(XmlReader reader)
        {
            // Consumes one column element from the reader.
            Deserialize(reader);
        }

        /// <summary>
        /// Instantiaties a new instance of this class using the given column name
        /// </summary>
        /// <param name="columnName">Name of the mapping column</param>
        public DataColumn(string columnName)
        {
            this.ColumnName = columnName;
        }

        #endregion

        #region Functions
        /// <summary>
        /// Serializes this object to a valid xml schema for this type 
        /// </summary>
        /// <param name="writer">xml writer</param>
        public void Serialize(XmlWriter writer)
        {
            // Writes the name as the element's text.
            writer.WriteElementString(DATA_COLUMN, ColumnName);
        }
        /// <summary>
        /// Deserializes a valid xml schema for this type to this instance
        /// </summary>
        /// <param name="reader">xml reader</param>
        public void Deserialize(XmlReader reader)
        {
            // Reads the element's text and moves past it.
            this.ColumnName = reader.ReadElementContentAsString(DATA_COLUMN, string.Empty);
        }
        #endregion
    }
}
