/*
 * Loads an XmlDocument from a stream, a URI or a string through an XmlReader that refuses DTDs and
 * resolves no external resources. Every overload builds the same reader settings before creating
 * the reader.
 */
using System.IO;
using System.Xml;

namespace DYMO.CALROREX.Runtime
{
    public static class XmlDocumentExtensions
    {
        public static void SafeLoad(this XmlDocument doc, Stream stream)
        {
            var settings = new XmlReaderSettings();
            // With Prohibit, the reader throws an XmlException when the input contains a DOCTYPE
            // declaration.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            var reader = XmlReader.Create(stream, settings);
            doc.Load(reader);
        }

        public static void SafeLoad(this XmlDocument doc, string uri)
        {
            var settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            var reader = XmlReader.Create(uri, settings);
            doc.Load(reader);
        }

        public static void SafeLoadXml(this XmlDocument doc, string xml)
        {
            var settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            var reader = XmlReader.Create(new StringReader(xml), settings);
            doc.Load(reader);
        }
    }
}
