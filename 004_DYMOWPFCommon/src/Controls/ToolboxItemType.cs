/*
 * Kinds of toolbox item: text, barcode, image, shape, or None.
 */
namespace DYMO.WPFCommon.Controls
{
	#region ToolboxItemType
	/// <summary>
	/// ToolboxItemType
	/// </summary>
	public enum ToolboxItemType
	{
		None,
		Text,
		Barcode,
		Image,
		Shape
	}
	#endregion ToolboxItemType
}
