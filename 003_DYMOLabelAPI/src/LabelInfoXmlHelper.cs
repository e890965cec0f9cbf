/*
 * Extension method that reads a required XML attribute and throws DYMOSerializationException
 * naming the attribute and element when it is absent.
 */
using System.Xml.Linq;
using DYMO.CrossPlatform.Common;

namespace DYMO.LabelAPI
{
    public static class LabelInfoXmlHelper
    {
        public static string GetAttributeValue(this XElement element, string attributeName)
        {
            var attribute = element.Attribute(attributeName);

            // Only a missing attribute throws; one that is present but empty returns an empty
            // string.
            if (attribute == null)
            {
                throw new DYMOSerializationException(
                    $"Missed required attribute '{attributeName}' in element '{element.Name}");
            }

            return attribute.Value;
        }
    }
}
