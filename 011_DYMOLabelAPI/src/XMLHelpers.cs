using System.Globalization;
using System.Xml;

namespace DYMO.LabelAPI
{
    public static class XMLHelpers
    {
        /// <summary>
        /// These parse an attribute of the node (floats with the invariant culture, others with the current culture) and throw if the attribute
        /// is missing or malformed.
        /// </summary>
        public static float FloatAttributeValue(this XmlNode node, string attrName)
        {
            return float.Parse(node.SelectSingleNode(string.Format(@"@{0}", attrName)).Value, CultureInfo.InvariantCulture);
        }

        public static int IntAttributeValue(this XmlNode node, string attrName)
        {
            return int.Parse(node.SelectSingleNode(string.Format(@"@{0}", attrName)).Value);
        }

        public static string StringAttributeValue(this XmlNode node, string attrName)
        {
            return node.SelectSingleNode(string.Format(@"@{0}", attrName)).Value;
        }

        public static bool BoolAttributeValue(this XmlNode node, string attrName)
        {
            return bool.Parse(node.SelectSingleNode(string.Format(@"@{0}", attrName)).Value); 
        }
    }
}
