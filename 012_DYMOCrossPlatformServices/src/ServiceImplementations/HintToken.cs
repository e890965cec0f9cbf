/*
 * A named hint that reads and writes itself as a HintToken element wrapping a Name element. Create
 * builds one from the reader's current element, and HintTokens matches the public root name when
 * reading a list.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using System.Xml;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	public class HintToken : BaseToken, IDYMOXMLSerializable
	{
		public static string XMLROOT = "HintToken";

		public static HintToken Create(XmlReader reader)
		{
			var token = new HintToken();
			token.Deserialize(reader);
			return token;
		}

		#region IDYMOXMLSerializable Members

		public void Deserialize(XmlReader reader)
		{
			reader.ReadStartElement(XMLROOT);
			ReadProperties(reader);
			reader.ReadEndElement();
		}

		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement(XMLROOT);
			WriteProperties(writer);
			writer.WriteEndElement();
		}
		#endregion
	}
}
