/*
 * Abstract base holding the outline settings that shape drawing parameters share: line brush, line
 * thickness, size and dash pattern, stored as given and settable afterwards.
 */
using System.Drawing;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	public abstract class BaseShapeDrawingParameters
	{
		public IDYMOBrush LineBrush { get; set; }
		public float LineThickness { get; set; }
		public DYMOSize Size { get; set; }
		public EDashPattern DashPattern { get; set; }

		public BaseShapeDrawingParameters(IDYMOBrush lineBrush, float lineThickness, DYMOSize size, EDashPattern dashPattern)
		{
			LineBrush = lineBrush;
			LineThickness = lineThickness;
			Size = size;
			DashPattern = dashPattern;
		}
	}
}
