using DYMO.CrossPlatform.Common.Interfaces;
using System.Xml;

namespace DYMO.CrossPlatform.Common.Helpers
{
    /// <summary>
    /// Helper class to handle serialization and deserialization of resources.
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// Serializes the specified IDYMOXMLSerializable to the given XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter to serialize to.</param>
        /// <param name="value">The IDYMOXMLSerializable derived object.</param>
        public static void Serialize(System.Xml.XmlWriter writer, IDYMOXMLSerializable value)
        {
            // ScopeInvariantLocale wraps the call, presumably so that numbers and dates are
            // written in one fixed format whatever the user's culture is; the scope ends even if
            // Serialize throws.
            using (new ScopeInvariantLocale())
            {
                value.Serialize(writer);
            }
        }

        /// <summary>
        /// Deserializes the specified IDYMOXMLSerializable from the given XmlReader.
        /// </summary>
        /// <typeparam name="T">The IDYMOXMLSerializable derived class to deserialize from.</typeparam>
        /// <param name="reader">The XmlReader to deserialize from.</param>
        /// <returns>Deserialized object.</returns>
        public static T Deserialize<T>(System.Xml.XmlReader reader) where T : IDYMOXMLSerializable, new()
        {
            // The instance is built before the locale scope begins, so anything its constructor
            // formats or parses still uses the caller's culture.
            T retValue = new T();
            // Reading has to use the same locale as writing, or values such as "1.5" could parse
            // differently on machines whose decimal separator is a comma.
            using (new ScopeInvariantLocale())
            {
                retValue.Deserialize(reader);
            }

            return retValue;
        }

        /// <summary>
        /// Deserializes the specified IDYMOXMLSerializable from the given XmlReader.
        /// </summary>
        /// <param name="target">The target IDYMOXMLSerializable object to deserialize to.</param>
        /// <param name="reader">The XmlReader to deserialize from.</param>
        public static void Deserialize(IDYMOXMLSerializable target, XmlReader reader)
        {
            // This overload fills an existing object in place, so a Deserialize that throws
            // partway leaves the target partly filled.
            using (new ScopeInvariantLocale())
            {
                target.Deserialize(reader);
            }
        }
    }
}
