using System.Windows;

namespace DYMO.CALROREX.Runtime
{
	/// <summary>
	/// Represents printer media dimensions
	/// </summary>
	public class DieCutPaperDimensions
	{
		#region Constructor

		/// <summary>
		/// Values are stored as given with no range check, so the printable area is not forced to
		/// lie within the paper size.
		/// </summary>
		public DieCutPaperDimensions(Size size, Size printableSize, Point printableOrigin, Point offset)
		{
			_size = size;
			_printableSize = printableSize;
			_printableOrigin = printableOrigin;
			_offset = offset;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the _size of paper
		/// </summary>
		public Size Size
		{
			get { return _size; }
		}

		/// <summary>
		/// Gets the size of printable area
		/// </summary>
		public Size PrintableSize
		{
			get { return _printableSize; }
		}

		/// <summary>
		/// Gets the origin of printable area in logical coordinates
		/// </summary>
		public Point PrintableOrigin
		{
			get { return _printableOrigin; }
		}

		/// <summary>
		/// Media a device offset 
		/// </summary>
		public Point Offset
		{
			get { return _offset; }
		}

		#endregion

		#region Fields

		/// <summary>
		/// Readonly fields make an instance immutable after construction.
		/// </summary>
		readonly Size _size;
		readonly Size _printableSize;
		readonly Point _printableOrigin;
		readonly Point _offset;

		#endregion
	}
}
