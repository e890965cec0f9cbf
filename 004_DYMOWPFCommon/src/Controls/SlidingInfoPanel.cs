using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// An information panel that slides open and closed; its template animates the change when
	/// AllowAnimation is true.
	/// </summary>
	public class SlidingInfoPanel : ContentControl
	{
		public static readonly DependencyProperty PanelIsExpandedProperty =
			DependencyProperty.Register("PanelIsExpanded", typeof(bool), typeof(SlidingInfoPanel));

		public static readonly DependencyProperty AllowAnimationProperty =
			DependencyProperty.Register("AllowAnimation", typeof(bool), typeof(SlidingInfoPanel), new PropertyMetadata(true));

		public bool PanelIsExpanded
		{
			get { return (bool)GetValue(PanelIsExpandedProperty); }
			set { SetValue(PanelIsExpandedProperty, value); }
		}

		public bool AllowAnimation
		{
			get { return (bool)GetValue(AllowAnimationProperty); }
			set { SetValue(AllowAnimationProperty, value); }
		}
	}
}
