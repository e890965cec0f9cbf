/*
 * Builds a DataString whose Text is the concatenation of an ordered list of child DataStrings,
 * which may be plain, column-mapped or nested MultiDataString items. Text is rebuilt whenever the
 * collection changes and again after MapData, which passes the table row to every mappable child.
 * Serialize writes the children in order inside one element, and Deserialize rebuilds them by
 * choosing a type from each child element's name.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public class MultiDataString : DataString, IDataMappable
    {
        public const string MULTI_DATA_STRING = "MultiDataString";

        public ObservableCollection<DataString> Items
        {
            get { return _items; }
        }
        private ObservableCollection<DataString> _items = new ObservableCollection<DataString>();

        public MultiDataString()
        {
            // Adding or removing items rebuilds Text, but a change to a child's own Text does not,
            // which is why MapData refreshes it explicitly.
            this.Items.CollectionChanged += Items_CollectionChanged;
        }
        
        public void MapData(DataTable dataTable, int rowIndex)
        {
            foreach (var dataMappable in Items.OfType<IDataMappable>())
            {
                dataMappable.MapData(dataTable, rowIndex);
            }

            // The handler ignores its arguments, so null event args are enough to force the
            // rebuild.
            Items_CollectionChanged(this, null); // Refresh text
        }

        public IEnumerable<string> GetMappedColumns()
        {
            List<string> columns = new List<string>();
            foreach (var dataMappable in Items.OfType<IDataMappable>())
            {
                columns.AddRange(dataMappable.GetMappedColumns());
            }
            // Nested MultiDataString children contribute their columns too; a column used by two
            // children is reported once.
            return columns.Distinct();
        }

        public void AddMapping(string columnName)
        {
            // Appends a column-mapped child with empty text; the collection change rebuilds Text
            // at once.
            Items.Add(new MappableDataString(columnName));
        }

        public void RemoveMapping(string columnName)
        {
            throw new NotSupportedException();
        }

        public void ClearMappings()
        {
        } 

        /// <summary>
        /// Example: children "Dear " and a mapped child holding "Ann" give Text "Dear Ann".
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            string text = string.Empty;
            foreach (var dataString in Items)
            {
                text += dataString.Text;
            }

            this.Text = text;
        }

        public override bool Equals(object obj)
        {
            MultiDataString multiDataString = obj as MultiDataString;
            if (multiDataString == null)
            {
                return false;
            }

            // Equality is order-sensitive: same count and each pair of children equal by their own
            // Equals.
            if (this.Items.Count != multiDataString.Items.Count)
            {
                return false;
            }

            for (int i = 0; i < this.Items.Count; i++)
            {
                if (!this.Items[i].Equals(multiDataString.Items[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(MULTI_DATA_STRING);

            foreach (DataString dataString in Items)
            {
                dataString.Serialize(writer);
            }

            writer.WriteEndElement();
        }

        public override void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(MULTI_DATA_STRING);

            // Children are appended to the existing Items, not replacing them. Each child's
            // Deserialize must leave the reader on the next sibling or on the closing tag, which
            // the loop stops at and ReadEndElement consumes.
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    DataString ds = GetDataStringFromReader(reader);
                    this.Items.Add(ds);
                }

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Dispatches on the element name; nested MultiDataString elements recurse, and any other
        /// name throws an XmlException that names it.
        /// </summary>
        private DataString GetDataStringFromReader(XmlReader reader)
        {
            switch (reader.Name)
            {
                case DATA_STRING:
                    DataString dataString = new DataString();
                    dataString.Deserialize(reader);
                    return dataString;
                case MappableDataString.MAPPABLE_DATA_STRING:
                    MappableDataString mappableDataString = new MappableDataString();
                    mappableDataString.Deserialize(reader);
                    return mappableDataString;
                case MULTI_DATA_STRING:
                    MultiDataString multiDataString = new MultiDataString();
                    multiDataString.Deserialize(reader);
                    return multiDataString;
            }

            throw new XmlException("Invalid data string name: " + reader.Name);
        }

        public override object Clone()
        {
            // Deep copy: each child is cloned, and Text is rebuilt by the collection handler as
            // they are added.
            MultiDataString clone = new MultiDataString();

            foreach (DataString dataString in this.Items)
            {
                clone.Items.Add(dataString.Clone() as DataString);
            }

            return clone;
        }
    }
}
