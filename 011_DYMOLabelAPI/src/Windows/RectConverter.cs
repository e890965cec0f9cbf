/*
 * Converts rectangles between the label API and WPF by converting the location point and the size
 * separately with PointConverter and SizeConverter.
 */
using System.Windows;

namespace DYMO.LabelAPI.Windows
{
	public static class RectConverter
	{
		public static Rect Rect(this DYMORect dRect)
		{
			return new Rect(dRect.Location.Point(), dRect.Size.Size());
		}
		public static DYMORect DYMORect(this Rect rect)
		{
			return new DYMORect(rect.TopLeft.DYMOPoint(), rect.Size.DYMOSize());
		}
		

	}
}
