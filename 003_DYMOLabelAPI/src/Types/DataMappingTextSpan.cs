/*
 * Binds a text span to a named data-table column. The constructor shows the column name as the
 * text until UpdateText replaces it with that column's value in a chosen row. The XML form stores
 * the column name ahead of the base span's properties.
 */
using System;
using System.Xml;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// A text span whose text comes from a column of a data table (mail merge).
    /// </summary>
    public class DataMappingTextSpan : TextSpan
    {
        public const string DATAMAPPINGTEXTSPAN = "DataMappingTextSpan";
        private const string COLUMN_NAME = "ColumnName";

        public DataMappingTextSpan()
        {
        }

        public DataMappingTextSpan(string columnName, ETextFitMode fitMode) : base(fitMode)
        {
            ColumnName = columnName;
            Text = columnName;
        }

        public string ColumnName { get; private set; }

        /// <summary> Takes the text of the mapped column in the given row. </summary>
        public void UpdateText(DataTable dataTable, int rowIndex)
        {
            try
            {
                // A DataException or ArgumentException from this lookup leaves the span empty
                // instead of propagating; any other exception still escapes.
                Text = dataTable.Rows[rowIndex][ColumnName];
            }
            catch (DataException)
            {
                Text = string.Empty;
            }
            catch (ArgumentException)
            {
                Text = string.Empty;
            }
        }

        public override object Clone()
        {
            // Text is set after construction so the copy shows the current value, not the column
            // name the constructor assigns.
            var span = new DataMappingTextSpan(ColumnName, FitMode) { Text = Text };
            span.FontInformation = (FontInfo)FontInformation.Clone();
            return span;
        }

        public override void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(DATAMAPPINGTEXTSPAN);
            writer.WriteElementString(COLUMN_NAME, ColumnName);
            WriteProperties(writer);
            writer.WriteEndElement();
        }

        public override void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(DATAMAPPINGTEXTSPAN);
            // ColumnName must be the first child, with no namespace, as Serialize writes it.
            ColumnName = reader.ReadElementContentAsString(COLUMN_NAME, "");
            ReadProperties(reader);
            reader.ReadEndElement();
        }
    }
}
