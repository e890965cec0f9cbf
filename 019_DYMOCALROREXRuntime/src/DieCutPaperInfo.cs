/*
 * Describes one die-cut paper by name, driver-support flag, size, printable size, printable origin
 * and offset. The dimensions are either passed to the constructor and checked there by Validate,
 * or produced by a delegate the first time any dimension property is read. GetPrintableArea builds
 * the printable rectangle, swapping the axes for landscape. WriteXml writes the four dimension
 * groups as child elements converted with Utils.ToTwips, and ReadXml reads them back by position
 * in the same order, converting with Utils.ToPixels.
 */
using System;
using System.Windows;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;
using XmlSerializer = DYMO.Common.XmlSerializer;

namespace DYMO.CALROREX.Runtime
{
	[NoCoverage]
	public class DieCutPaperInfo : IPaperInfo, IXmlSerializable
	{
		/// <summary>
		/// Set only by the constructors; the XML methods neither write nor read it, so an instance
		/// built through the protected constructor keeps "Custom".
		/// </summary>
		private readonly string _name;
		/// <summary>
		/// Null until set by the full constructor, by ReadXml, or by the first InitDimensions call
		/// that has a delegate.
		/// </summary>
		private DieCutPaperDimensions _dimensions;
		/// <summary>
		/// Set only by the lazy constructor and cleared after its first use; because InitDimensions
		/// returns early once _dimensions is set, the delegate runs at most once.
		/// </summary>
		private UpdateDieCutPaperDimensionAction _dimensionsUpdateAction;
		private readonly bool _isDriverDefined;

		/// <summary>
		/// Called at the start of every dimension getter; does nothing once _dimensions is set,
		/// otherwise fills it from the delegate and checks it with the same rules as the eager
		/// constructor.
		/// </summary>
		private void InitDimensions()
		{
			if (_dimensions != null)
				return;
			// need to initialize paper dimensions
			if (_dimensionsUpdateAction != null)
			{
				_dimensions = _dimensionsUpdateAction();
				Validate(_dimensions.Size, _dimensions.PrintableSize, _dimensions.PrintableOrigin);
				// Dropping the delegate also frees anything it captured; the null check on
				// _dimensions already stops it from running again.
				_dimensionsUpdateAction = null;
			}
		}

		#region IPaperInfo Members

		public string Name
		{
			get { return _name; }
		}

		public DieCutPaperDimensions Dimensions
		{
			get
			{
				InitDimensions();
				return _dimensions;
			}
		}

		public Size Size
		{
			get
			{
				InitDimensions();
				return _dimensions.Size;
			}
		}

		public Size PrintableSize
		{
			get
			{
				InitDimensions();
				return _dimensions.PrintableSize;
			}
		}

		public Point PrintableOrigin
		{
			get
			{
				InitDimensions();
				return _dimensions.PrintableOrigin;
			}
		}

		public Point Offset
		{
			get
			{
				InitDimensions();
				return _dimensions.Offset;
			}
		}

		public bool IsDriverDefined
		{
			get { return _isDriverDefined; }
		}

		#endregion

		protected DieCutPaperInfo()
		{
			// Protected constructor is intended for IXmlSerializable deserialization only.

			_name = "Custom";
			_isDriverDefined = false;
		}

		/// <summary>
		///  create new paper instance with all properties defined
		/// </summary>
		/// <param name="name">paper name/title</param>
		/// <param name="size">paper size</param>
		/// <param name="printableSize">physically printable size</param>
		/// <param name="printableOrigin">physically printable origin</param>
		/// <param name="offset">document origin offset relatively to paper origin</param>
		/// <param name="isDriverDefined">whether paper media is supported by printer driver</param>
		public DieCutPaperInfo(string name, Size size, Size printableSize, Point printableOrigin, Point offset, bool isDriverDefined)
		{
			// Validation runs before any field is set, so invalid values throw and no instance is
			// created.
			Validate(size, printableSize, printableOrigin);

			_name = name;
			_dimensions = new DieCutPaperDimensions(size, printableSize, printableOrigin, offset);
			_isDriverDefined = isDriverDefined;
		}

		/// <summary>
		/// create new paper instance with lazy initialized size, printable size, printable origin and offset 
		/// </summary>
		/// <param name="name">paper name/title</param>
		/// <param name="isDriverDefined">whether paper media is supported by printer driver</param>
		/// <param name="dimensionsUpdateAction">action that supplies the paper dimensions on first use</param>
		public DieCutPaperInfo(string name, bool isDriverDefined, UpdateDieCutPaperDimensionAction dimensionsUpdateAction)
		{
			_name = name;
			_isDriverDefined = isDriverDefined;
			_dimensionsUpdateAction = dimensionsUpdateAction;
		}

		/// <summary>
		/// Sizes must be positive and the origin non-negative on each axis, and origin plus
		/// printable extent may not pass the paper edge by more than 1e-10. Example: width 100 with
		/// printable width 90 at X 12 gives 102, which is 2 over, so it throws; at X 10 the sum is
		/// exactly 100 and passes.
		/// </summary>
		protected static void Validate(Size size, Size printableSize, Point printableOrigin)
		{
			if ((size.Width <= 0) || (size.Height <= 0))
				throw new ArgumentException(String.Format(Strings.VirtualPaper_InvalidSize, size));

			if ((printableSize.Width <= 0) || (printableSize.Height <= 0))
				throw new ArgumentException(String.Format(Strings.VirtualPaper_InvalidPrintableSize, printableSize));

			if ((printableOrigin.X < 0) || (printableOrigin.Y < 0))
				throw new ArgumentException(String.Format(Strings.VirtualPaper_InvalidPrintableOrigin, printableOrigin));

			// The tolerance lets a sum that overshoots only by floating-point rounding pass
			// instead of being rejected.
			if ((size.Width < printableSize.Width + printableOrigin.X)
				&& ((printableSize.Width + printableOrigin.X - size.Width) > 1e-10)) // threshold (1.0e-10) 
				throw new ArgumentException(String.Format(Strings.VirtualPaper_InvalidWidth, size.Width, printableSize.Width, printableOrigin.X));

			if ((size.Height < printableSize.Height + printableOrigin.Y)
				&& ((printableSize.Height + printableOrigin.Y - size.Height) > 1e-10)) // threshold (1.0e-10) 
				throw new ArgumentException(String.Format(Strings.VirtualPaper_InvalidHeight, size.Height, printableSize.Height, printableOrigin.Y));
		}

		/// <summary>
		/// Portrait returns the printable rectangle unchanged; Landscape returns it rotated. Its X
		/// is the origin's Y, its Y is the margin to the right of the printable area, and width and
		/// height are swapped. Example: size 200x100 with printable 180x90 at (10,5) gives X 5, Y
		/// 200-180-10=10, width 90, height 180. Any other orientation value yields Rect.Empty.
		/// </summary>
		public Rect GetPrintableArea(DYMO.Common.PaperOrientation orientation)
		{
			Rect result = Rect.Empty;

			switch (orientation)
			{
				case DYMO.Common.PaperOrientation.Portrait:
					result = new Rect(PrintableOrigin, PrintableSize);
					break;
				case DYMO.Common.PaperOrientation.Landscape:
					Point origin = PrintableOrigin;
					result = new Rect(origin.Y, Size.Width - PrintableSize.Width - PrintableOrigin.X, PrintableSize.Height, PrintableSize.Width);
					break;
			}
			return result;
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Writes only the four child elements in the fixed order Size, PrintableSize,
		/// PrintableOrigin, Offset, which ReadXml depends on. Reading the properties triggers lazy
		/// initialization first.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			// Size
			Size size;
			// Uses the same Consts.DipsPerInch for both axes, and ReadXml reverses it with
			// Utils.ToPixels using the same constants.
			size = Utils.ToTwips(Size, Consts.DipsPerInch, Consts.DipsPerInch);
			writer.WriteStartElement("Size");
			// Each number is written with XmlSerializer.XmlNumberFormatInfo, the same format info
			// ReadXml parses with.
			writer.WriteAttributeString("Width", size.Width.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteAttributeString("Height", size.Height.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteEndElement();

			// PrintableSize
			Size printableSize;
			printableSize = Utils.ToTwips(PrintableSize, Consts.DipsPerInch, Consts.DipsPerInch);
			writer.WriteStartElement("PrintableSize");
			writer.WriteAttributeString("Width", printableSize.Width.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteAttributeString("Height", printableSize.Height.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteEndElement();

			//PrintableOrigin
			Point printableOrigin;
			printableOrigin = Utils.ToTwips(PrintableOrigin, Consts.DipsPerInch, Consts.DipsPerInch);
			writer.WriteStartElement("PrintableOrigin");
			writer.WriteAttributeString("X", printableOrigin.X.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteAttributeString("Y", printableOrigin.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteEndElement();

			// Offset
			Point offset;
			offset = Utils.ToTwips(Offset, Consts.DipsPerInch, Consts.DipsPerInch);
			writer.WriteStartElement("Offset");
			writer.WriteAttributeString("X", offset.X.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteAttributeString("Y", offset.Y.ToString(XmlSerializer.XmlNumberFormatInfo));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Elements are read by position rather than by name. Each reader.Read() moves directly to
		/// the next element, so the input must follow WriteXml's order.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			// Consumes the wrapper start tag, leaving the reader on the Size element, whose
			// attributes are read next.
			reader.ReadStartElement();

			// Size
			double width;
			double height;

			// A missing attribute gives GetAttribute a null result, which double.Parse rejects by
			// throwing.
			width = double.Parse(reader.GetAttribute("Width"), XmlSerializer.XmlNumberFormatInfo);
			height = double.Parse(reader.GetAttribute("Height"), XmlSerializer.XmlNumberFormatInfo);
			Size size;
			size = new Size(width, height);
			size = Utils.ToPixels(size, Consts.DipsPerInch, Consts.DipsPerInch);
			reader.Read();

			//PrintableSize
			width = double.Parse(reader.GetAttribute("Width"), XmlSerializer.XmlNumberFormatInfo);
			height = double.Parse(reader.GetAttribute("Height"), XmlSerializer.XmlNumberFormatInfo);
			Size printableSize;
			printableSize = new Size(width, height);
			printableSize = Utils.ToPixels(printableSize, Consts.DipsPerInch, Consts.DipsPerInch);
			reader.Read();

			//PrintableOrigin
			double x;
			double y;
			x = double.Parse(reader.GetAttribute("X"), XmlSerializer.XmlNumberFormatInfo);
			y = double.Parse(reader.GetAttribute("Y"), XmlSerializer.XmlNumberFormatInfo);
			Point printableOrigin;
			printableOrigin = new Point(x, y);
			printableOrigin = Utils.ToPixels(printableOrigin, Consts.DipsPerInch, Consts.DipsPerInch);
			reader.Read();

			//Offset
			x = double.Parse(reader.GetAttribute("X"), XmlSerializer.XmlNumberFormatInfo);
			y = double.Parse(reader.GetAttribute("Y"), XmlSerializer.XmlNumberFormatInfo);
			Point offset;
			offset = new Point(x, y);
			offset = Utils.ToPixels(offset, Consts.DipsPerInch, Consts.DipsPerInch);
			reader.Read();

			// Stored directly without calling Validate; the values are kept as read and converted.
			_dimensions = new DieCutPaperDimensions(size, printableSize, printableOrigin, offset);

			// Consumes the wrapper end tag so the caller's reader is left after this object.
			reader.ReadEndElement();
		}

		#endregion <IXmlSerializable Members>
	}
}
