/*
 * Converts sizes between the label API and WPF; WPF's double width and height are narrowed to
 * float going back.
 */
using System.Windows;

namespace DYMO.LabelAPI.Windows
{
	public static class SizeConverter
	{
		public static Size Size(this DYMOSize dSize)
		{
			return new Size(dSize.Width, dSize.Height);
		}
		public static DYMOSize DYMOSize(this Size size)
		{
			return new DYMOSize((float)size.Width, (float)size.Height);
		}
	}
}
