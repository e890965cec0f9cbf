/*
 * Converts points between the label API and WPF; WPF's double coordinates are narrowed to float
 * going back.
 */
using System.Windows;

namespace DYMO.LabelAPI.Windows
{
	public static class PointConverter
	{
		public static Point Point(this DYMOPoint dPoint)
		{
			return new Point(dPoint.X, dPoint.Y);
		}
		public static DYMOPoint DYMOPoint(this Point p)
		{
			return new DYMOPoint((float)p.X, (float)p.Y);
		}
	}
}
