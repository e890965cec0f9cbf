/*
 * Kinds of label media a preview can be drawn for.
 */
namespace DYMO.WPFCommon.Controls
{
	#region LabelPreviewType
	/// <summary>
	/// LabelPreviewType
	/// </summary>
	public enum LabelPreviewType
	{
		DieCut,
		Continuous,
		SelfLam,
		HeatShrink,
		RTK,
		Sheet,
		Roll
	}
	#endregion LabelPreviewType
}
