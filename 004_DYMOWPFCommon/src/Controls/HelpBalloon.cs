using System.Windows;
using System.Windows.Controls.Primitives;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// A help hint that pops up beside a control; HelpBalloonId names the hint a control raises.
	/// </summary>
	public class HelpBalloon : Popup
	{
		public static readonly DependencyProperty HelpBalloonIdProperty =
			DependencyProperty.RegisterAttached("HelpBalloonId", typeof(string), typeof(HelpBalloon));

		public static string GetHelpBalloonId(DependencyObject obj, string defaultId)
		{
			return (string)obj.GetValue(HelpBalloonIdProperty) ?? defaultId;
		}

		public static void SetHelpBalloonId(DependencyObject obj, string value)
		{
			obj.SetValue(HelpBalloonIdProperty, value);
		}
	}
}
