using System.Xml.Serialization;
using DYMO.Common.PrinterSupport.Interfaces;

namespace DYMO.Common.PrinterSupport
{
	/// <summary>
	/// Represents one entry in Paper Info xml. This defines the media size and various characteristics.
	/// </summary>
	public class DriverPaperInfo : IDriverPaperInfo
	{
		/// <summary>
		/// The unique ID of this paper.
		/// </summary>
		public int ID { get; set; }
		
		/// <summary>
		/// The name of this paper.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The width in mm
		/// </summary>
		public double Width { get; set; }

		/// <summary>
		/// The height in mm
		/// </summary>
		public double Height { get; set; }

		/// <summary>
		/// Left offset -the x coordinate on page where printing starts in mm
		/// </summary>
		public double OriginX { get; set; }

		/// <summary>
		/// Top offset -the y coordinate on page where printing starts in mm
		/// </summary>

		public double OriginY { get; set; }

		/// <summary>
		/// Printable width in mm
		/// </summary>
		public double PrintableWidth { get; set; }

		/// <summary>
		/// Printable height in mm
		/// </summary>
		public double PrintableHeight { get; set; }

		/// <summary>
		/// Debug text. Numbers are formatted with the current culture.
		/// </summary>
		public override string ToString()
		{
			return "Name: " + Name + " Width: " + Width + " Height: " + Height +
						 " OriginX: " + OriginX + " OriginY: " + OriginY + " PrintableWidth: " + PrintableWidth +
						 " PrintableHeight: " + PrintableHeight;
		}
	}
}
