using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// The formatting bar of breaker-pole labels; the data grid keeps its cell in edit while
	/// focus moves to it.
	/// </summary>
	public class BreakerPoleFormattingBar : UserControl
	{
	}

	/// <summary>
	/// A button-like drop-down menu; auto-sizing re-enables it so it updates after a resize.
	/// </summary>
	public class DymoSimpleDropDownMenu : Menu
	{
	}
}
