/*
 * Reads and writes a list of font descriptions as the child elements of one XML element, passing
 * each item to the shared serialization helpers.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    public class XmlLineFonts : IXmlSerializable
    {
        #region Private Data/Constants

        private List<FontInfo> _lineFonts;

        #endregion

        #region Properties

        public List<FontInfo> LineFonts
        {
            get { return _lineFonts; }
            set { _lineFonts = value; }
        }

        #endregion

        #region IXmlSerializable implementation

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Read before ReadStartElement, because afterwards the reader has moved past the
            // element; an empty element yields an empty list, not null.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement();

            LineFonts = new List<FontInfo>();
            if (isEmptyElement)
            {
                return;
            }
            // The loop relies on each Deserialize call moving the reader past one whole FontInfo
            // element.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                LineFonts.Add(XMLSerializationHelpers.Deserialize<FontInfo>(reader));
            }

            // The closing tag is consumed only when it is named LineFonts.
            if (reader.Name.Equals("LineFonts"))
            {
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Throws a NullReferenceException when LineFonts is null, as on a new instance that
            // was never read or assigned.
            foreach (var font in LineFonts)
            {
                XMLSerializationHelpers.Serialize(writer, font);
            }
        }

        #endregion
    }
}
