/*
 * Holds one line width and serializes it as element text. Reading converts the text with
 * Tools.ToPixels; writing converts to points and then with Tools.ToTwips at 72 per inch.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;
using XmlSerializer = DYMO.Common.XmlSerializer;

namespace DYMO.CALROREX.Runtime
{
	public class XmlLineWidth : IXmlSerializable
	{
		public double LineWidth
		{
			get;
			set;
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			reader.ReadStartElement();
			LineWidth = DYMO.Common.Tools.ToPixels(double.Parse(reader.Value, XmlSerializer.XmlNumberFormatInfo), Consts.DipsPerInch);
			reader.Read();
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteValue(DYMO.Common.Tools.ToTwips(Utils.DipToPoints(LineWidth), 72.0));
		}
    }
}
