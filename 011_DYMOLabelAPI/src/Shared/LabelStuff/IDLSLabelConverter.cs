using System.Xml;

namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>
    /// Converts a desktop-designer .label file into the label model.
    /// </summary>
    public interface IDLSLabelConverter
    {
        bool ConvertImagesToBW { get; set; }

        ILabel<ILayoutManager> Convert(string filename);

        ILabel<ILayoutManager> Convert(XmlReader reader);
    }
}
