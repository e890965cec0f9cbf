/*
 * A list of HintToken values serialized as a HintTokens element that holds one HintToken element
 * per entry, in list order.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using System.Collections.Generic;
using System.Xml;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	
	public class HintTokens : List<HintToken>, IDYMOXMLSerializable
	{
		private const string XMLROOT = "HintTokens";

		public static HintTokens Create(XmlReader reader)
		{
			var tokens = new HintTokens();
			tokens.Deserialize(reader);
			return tokens;
		}

		#region IDYMOXMLSerializable Members
		public void Deserialize(XmlReader reader)
		{
			reader.MoveToContent();
			// Checked before ReadStartElement, because an empty HintTokens element has no end tag
			// and calling ReadEndElement would fail.
			bool isEmpty = reader.IsEmptyElement;
			reader.ReadStartElement(XMLROOT);
			if (isEmpty)
			{
				return;
			}
			// Reads consecutive HintToken elements and stops at the first node with another name,
			// which is expected to be the closing HintTokens tag.
			while (reader.Name.Equals(HintToken.XMLROOT))
			{
				Add(HintToken.Create(reader));
			}
			reader.ReadEndElement();
		}

		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement(XMLROOT);
			foreach (var token in this)
			{
				token.Serialize(writer);
			}
			writer.WriteEndElement();
		}
		#endregion
	}
}
