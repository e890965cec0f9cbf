/*
 * Wraps a Thickness and serializes it as four attributes, Left, Top, Right and Bottom, on the
 * caller's element. Unlike XmlLineWidth, it applies no unit conversion.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows;
using DYMO.Common;
using XmlSerializer = DYMO.Common.XmlSerializer;

namespace DYMO.CALROREX.Runtime
{
	public class XmlThickness : IXmlSerializable
	{
		public Thickness Thickness
		{
			get;
			set;
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads all four attributes while still on the start element, then steps past it; a
		/// missing attribute makes double.Parse throw.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			double left = double.Parse(reader.GetAttribute("Left"), XmlSerializer.XmlNumberFormatInfo);
			double top = double.Parse(reader.GetAttribute("Top"), XmlSerializer.XmlNumberFormatInfo);
			double right = double.Parse(reader.GetAttribute("Right"), XmlSerializer.XmlNumberFormatInfo);
			double bottom = double.Parse(reader.GetAttribute("Bottom"), XmlSerializer.XmlNumberFormatInfo);
			Thickness = new Thickness(left, top, right, bottom);
			reader.Read();
		}

		/// <summary>
		/// Adds attributes only to the element the caller has opened and writes no child content.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("Left", Thickness.Left.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteAttributeString("Top", Thickness.Top.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteAttributeString("Right", Thickness.Right.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteAttributeString("Bottom", Thickness.Bottom.ToString(XmlSerializer.XmlNumberFormatInfo));
		}
	}
}
