namespace DYMO.ImageLibrary.Model
{
    using System.Xml.Serialization;

    /// <summary>
    /// Symbols of the symbol font, read from the list that the image library writes with the list
    /// node "SymbolList".
    /// </summary>
    [XmlRoot(LibraryConst.HeaderNode)]
    public class SymbolFile : XmlListBaseClass<SymbolFont>, IXmlFile
    {
        public SymbolFile()
            : base()
        { }

        public SymbolFile(string Path)
            : base(Path)
        { }

        public string HeadNodeName { get { return LibraryConst.HeaderNode; } }
        public string ListNodeName { get { return "SymbolList"; } }
        public string ItemNodeName { get { return LibraryConst.ItemNode; } }
    }

    /// <summary>
    /// A library item whose Unicode attribute is a character of the symbol font.
    /// </summary>
    public class SymbolFont : Item
    {
        /// <summary>
        /// Empty when the item has no character (Unicode 0).
        /// </summary>
        public string Symbol
        {
            get { return Unicode == 0 ? string.Empty : ((char)Unicode).ToString(); }
        }
    }
}
