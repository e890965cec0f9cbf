using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace DYMO.Common
{
    /// <summary>
    /// Extension methods for XmlSchema that apply legacy DTD safety settings.
    /// </summary>
    public static class XmlSchemaLegacyExtensions
    {
        public static XmlSchema SafeReadLegacy(Stream stream)
        {
            // With a null validation handler, a malformed schema throws an XmlSchemaException
            // instead of being reported through a callback.
            return XmlSchema.Read(new XmlTextReader(stream)
            {
                // always prohibit DTDs
                DtdProcessing = DtdProcessing.Prohibit,
                // we don't ever want any external resolution
                XmlResolver = null
            }, null);
        }
    }
}
