/*
 * Wraps the COM tape objects in managed classes. PrinterTapes copies each entry of an ITapes
 * collection into a list of TapeInfo when it is built and offers lookup by TapeWidth. TapeInfo
 * forwards each query to its ITape and converts the returned uint measurements with
 * Utils.ToPixels. Static helpers translate between TapeWidth values and text forms such as "6mm"
 * and "Tape6mm".
 */
using System.Collections.Generic;
using DYMO.Common;
using CyneVex;
using TapeWidth = CyneVex.TapeWidth;
using TapeAlignment = CyneVex.TapeAlignment;
using PaperOrientation = CyneVex.PaperOrientation;
using System.Collections;

namespace DYMO.CALROREX.Runtime
{
	public class TapeInfo
	{
		readonly ITape _tape;

		internal TapeInfo(ITape tape)
		{
			_tape = tape;
		}

		public TapeWidth TapeWidth
		{
			get { return _tape.TapeWidth; }
		}

		/// <summary>
		/// Maps the widths 6 through 24 to text such as "12mm". Any other value, such as
		/// TapeWidth_32, reaches the default case and keeps the initial empty string.
		/// </summary>
		public static string TapeWidthToTapeName(TapeWidth tapeWidth)
		{
			string result = "";
			switch (tapeWidth)
			{
				case TapeWidth.TapeWidth_6:
					result = "6mm";
					break;
				case TapeWidth.TapeWidth_9:
					result = "9mm";
					break;
				case TapeWidth.TapeWidth_12:
					result = "12mm";
					break;
				case TapeWidth.TapeWidth_19:
					result = "19mm";
					break;
				case TapeWidth.TapeWidth_24:
					result = "24mm";
					break;
                default:
                    break;

			}
			return result;
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so "12MM", " 12mm" or a null name returns null.
		/// </summary>
		public static TapeWidth? TapeNameToTapeWidth(string tapeName)
		{
			switch (tapeName)
			{
				case "6mm":
					return TapeWidth.TapeWidth_6;
				case "9mm":
					return TapeWidth.TapeWidth_9;
				case "12mm":
					return TapeWidth.TapeWidth_12;
				case "19mm":
					return TapeWidth.TapeWidth_19;
				case "24mm":
					return TapeWidth.TapeWidth_24;
				default:
					return null;
			}
		}

		/// <summary>
		/// Handles ids with a "Tape" prefix, so "Tape19mm" gives TapeWidth_19; any other id gives
		/// null.
		/// </summary>
		public static TapeWidth? TapeIdToTapeWidth(string tapeId)
		{
			switch (tapeId)
			{
				case "Tape6mm":
					return TapeWidth.TapeWidth_6;
				case "Tape9mm":					
					return TapeWidth.TapeWidth_9;
				case "Tape12mm":					
					return TapeWidth.TapeWidth_12;
				case "Tape19mm":					
					return TapeWidth.TapeWidth_19;
				case "Tape24mm":
					return TapeWidth.TapeWidth_24;
				default:
					return null;
			}
		}
		public string Name
		{
			get
			{
                return TapeWidthToTapeName(TapeWidth);
			}
		}

		public double Width
		{
			get { return Utils.ToPixels(_tape.Width); }
		}

		public double PrintableWidth
		{
			get { return Utils.ToPixels(_tape.PrintableWidth); }
		}

		public Thickness GetPrintableMargins(PaperOrientation paperOrientation, TapeAlignment tapeAlignment)
		{
			uint left=0, top=0, right=0, bottom=0;
				_tape.GetPrintableMargins(paperOrientation, tapeAlignment, 
					out left, out top, out right, out bottom);
				return new Thickness(
					Utils.ToPixels(left), 
					Utils.ToPixels(top), 
					Utils.ToPixels(right), 
					Utils.ToPixels(bottom));
		}

		public double GetDevModePaperLength(TapeAlignment tapeAlignment, double fullLabelLength)
		{
			
			// The label length goes through Utils.ToTwips and is cast to uint before the COM call,
			// and the returned uint is converted back with Utils.ToPixels.
			return Utils.ToPixels(_tape.GetDevModePaperLength(tapeAlignment, (uint)Utils.ToTwips(fullLabelLength)));
		}
	}

	public class PrinterTapes : IEnumerable<TapeInfo>
	{
		readonly List<TapeInfo> _tapes;

		internal PrinterTapes(ITapes tapes)
		{
			_tapes = Init(tapes);
		}

		static List<TapeInfo> Init(ITapes tapes)
		{
			var result = new List<TapeInfo>();
			// Count is read from the COM object on every pass. The list is a snapshot, so the
			// wrapper does not reflect later changes to ITapes.
			for (uint i = 0; i < tapes.Count; i++)
			{
				result.Add(new TapeInfo(tapes[i]));
			}
			return result;
		}

		public IEnumerator<TapeInfo> GetEnumerator()
		{
			return _tapes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public TapeInfo this[TapeWidth tapeWidth]
		{
			get
			{
				// Returns First from FP.Find's matches for this width; IsTapeSupported treats a
				// null result as unsupported.
				return FP.Find(_tapes, ti => ti.TapeWidth == tapeWidth).First;
			}
		}

		public bool IsTapeSupported(TapeWidth tapeWidth)
		{
			return this[tapeWidth] != null;
		}
	}

}
