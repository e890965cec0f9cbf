/*
 * Lets a caller send an arbitrary SkiaSharp path through the shape pipeline. The base is told the
 * shape is a rectangle, and the stored path stands in as the drawn geometry.
 */
using System.Drawing;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI
{
	public class CustomShapeDrawingParameters : ShapeDrawingParameters
	{
		protected SKPath CustomPath { get; private set; }

		public CustomShapeDrawingParameters(SKPath customPath, IDYMOBrush fillBrush, IDYMOBrush lineBrush, float lineThickness,
			DYMOSize size, EDashPattern dashPattern)
			: base(EShapeType.Rectangle, fillBrush, lineBrush, lineThickness, size, dashPattern)
		{
			CustomPath = customPath;
		}

		internal override SKPath GetPath(SKRect bounds)
		{
			// The bounds are ignored, so the path is drawn exactly as it was constructed.
			return CustomPath;
		}
	}
}
