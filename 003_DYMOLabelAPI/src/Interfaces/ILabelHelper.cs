using System.Xml;

namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>
    /// Reads and writes label files; each open overload returns a label typed over the base layout
    /// manager.
    /// </summary>
    public interface ILabelHelper
    {
        /// <summary>
        /// Opens a label file and returns the corresponding label object
        /// </summary>
        /// <param name="filename"> the relative path to the label file </param>
        /// <returns> the label object for the file </returns>
        ILabel<ILayoutManager> OpenLabel(string filename);

        /// <summary>
        /// Opens a label from an XML reader and returns the corresponding label object
        /// </summary>
        /// <param name="reader"> the <value>XmlReader</value> containing the label's XML </param>
        /// <returns> the label object for the given XML </returns>
        ILabel<ILayoutManager> OpenLabel(XmlReader reader);

        /// <summary>
        /// Opens a label from an XML string and returns the corresponding label object
        /// </summary>
        /// <param name="xml"> the XML string containing the label's XML </param>
        /// <returns> the label object for the given XML </returns>
        ILabel<ILayoutManager> OpenLabelFromXML(string xml);

        /// <summary>
        /// Save a label to the path provided
        /// </summary>
        /// <param name="label"> the label object to save to file </param>
        /// <param name="filename"> the full path to save the label to </param>
        void SaveLabel(ILabel<ILayoutManager> label, string filename);

        /// <summary>
        /// Save a label to an <value>XmlWriter</value> provided
        /// </summary>
        /// <param name="label"> the label object to save to file </param>
        /// <param name="writer"> the XmlWriter to the target </param>
        void SaveLabel(ILabel<ILayoutManager> label, XmlWriter writer);
    }
}
