namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// A DymoComboBox whose items are shown as icons (the zoom and label pickers of the navigation bar).
	/// </summary>
	public class DymoIconComboBox : DymoComboBox
	{
	}
}
