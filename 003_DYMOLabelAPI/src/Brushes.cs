/*
 * Provides ready-made solid brushes for common colors. The fields are static but not readonly, so
 * every user shares the same instances and any code may reassign them.
 */
namespace DYMO.LabelAPI
{
	public static class Brushes
	{
		public static DYMOSolidColorBrush Black = new DYMOSolidColorBrush(DYMOColor.Black);
		public static DYMOSolidColorBrush White = new DYMOSolidColorBrush(DYMOColor.White);
		public static DYMOSolidColorBrush Transparent = new DYMOSolidColorBrush(DYMOColor.Transparent);
		public static DYMOSolidColorBrush LightBlue = new DYMOSolidColorBrush(DYMOColor.LightBlue);
		public static DYMOSolidColorBrush LightGray = new DYMOSolidColorBrush(DYMOColor.LightGray);
		public static DYMOSolidColorBrush Red = new DYMOSolidColorBrush(DYMOColor.Red);
	};
}
