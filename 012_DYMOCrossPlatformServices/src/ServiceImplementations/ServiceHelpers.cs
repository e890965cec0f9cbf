using System.Collections.Generic;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    /// <summary> A list stored as one preference value: each entry is written as an Entry element. </summary>
    public class SerializableCollection<T> : List<T>, IDYMOXMLSerializable where T : IDYMOXMLSerializable, new()
    {
        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement("Collection");
            foreach (var item in this)
            {
                writer.WriteStartElement("Entry");
                item.Serialize(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            Clear();
            reader.MoveToContent();
            if (reader.IsEmptyElement) { reader.Read(); return; }
            reader.ReadStartElement("Collection");
            while (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "Entry")
            {
                reader.ReadStartElement("Entry");
                var item = new T();
                item.Deserialize(reader);
                Add(item);
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }
    }

    /// <summary> Host helper that applies a data row to the label objects mapped to the table's columns. </summary>
    public interface IDataMappingHelper
    {
        void ApplyMappings(ILabel<ILayoutManager> label, DataTable dataTable, int rowIndex);
        string GetMappedLabelObjectName(DataTable dataTable);
    }

    public static class BarcodeHelper
    {
        /// <summary> Sets the resolution a barcode object measures and validates itself at (null: the engine's default). </summary>
        public static void UpdateResolutionHint(ILabelObject labelObject, IResolution hint)
        {
            if (labelObject is IBarcodeObject barcode)
                barcode.ResolutionHint = hint;
        }
    }
}
