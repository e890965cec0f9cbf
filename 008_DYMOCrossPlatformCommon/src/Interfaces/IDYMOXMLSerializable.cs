using System.Xml;

namespace DYMO.CrossPlatform.Common.Interfaces
{
		// interface to guarantee reader and writter functionality
	public interface IDYMOXMLSerializable
	{
		// write data to an XmlWriter
		void Serialize(XmlWriter writer);
		
		// read data from an XmlReader
		void Deserialize(XmlReader reader);
	}
}
