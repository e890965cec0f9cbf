/*
 * Zoom rules: none, fit to canvas, or sheet.
 */
namespace DYMO.WPFCommon.Controls
{
	#region ZoomRules
	/// <summary>
	/// ZoomRules
	/// </summary>
	public enum ZoomRules
	{
		None,
		ToFitCanvas,
		Sheet
	}
	#endregion ZoomRules
}
