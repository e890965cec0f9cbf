/*
 * Extends text drawing parameters with a curved-text type, passing the text, size and background
 * brush on to the base.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	public class CircularTextDrawingParameters : TextDrawingParameters
	{
		public ECurvedTextType CurveType { get; private set; }

		public CircularTextDrawingParameters(DYMOFormattedText text, DYMOSize size, IDYMOBrush backgroundBrush, ECurvedTextType curveType)
			: base(text, size, backgroundBrush)
		{
			CurveType = curveType;
		}
	}
}
