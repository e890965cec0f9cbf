/*
 * Loads XML into an XmlDocument from a file, a stream or a string. Each overload wraps its source
 * in an XmlTextReader that shares the document's name table and passes it through CreateReader, so
 * DTDs are forbidden and no external resources are resolved before Load reads anything.
 */
using System.IO;
using System.Xml;

namespace DYMO.Common
{
    /// <summary>
    /// Extension methods for XmlDocument that apply legacy DTD safety settings.
    /// </summary>
    public static class XmlDocumentLegacyExtensions
    {
        public static void SafeLoadLegacy(this XmlDocument doc, string fileName)
        {
            using (XmlTextReader reader = CreateReader(new XmlTextReader(fileName, doc.NameTable)))
            {
                doc.Load(reader);
            }
        }

        public static void SafeLoadLegacy(this XmlDocument doc, Stream stream)
        {
            // The reader is not disposed here, so the stream stays open and its disposal is left
            // to the caller.
            doc.Load(CreateReader(new XmlTextReader(stream, doc.NameTable)));
        }

        public static void SafeLoadXmlLegacy(this XmlDocument doc, string xml)
        {
            using (StringReader xmlReader = new StringReader(xml))
            using (XmlTextReader reader = CreateReader(new XmlTextReader(xmlReader, doc.NameTable)))
            {
                doc.Load(reader);
            }
        }

        /// <summary>
        /// Configures and returns the same instance, so callers can wrap the constructor inline;
        /// the settings must be set before any read happens.
        /// </summary>
        private static XmlTextReader CreateReader(XmlTextReader reader)
        {
            // always prohibit DTDs
            reader.DtdProcessing = DtdProcessing.Prohibit;
            // we don't ever want any external resolution
            reader.XmlResolver = null;
            return reader;
        }
    }
}
