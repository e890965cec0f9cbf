/*
 * Vertical direction an object is moving, with None for no vertical movement.
 */
namespace DYMO.WPFCommon.Controls
{
	#region ObjectVerticalMovingDirection
	/// <summary>
	/// ObjectVerticalMovingDirection
	/// </summary>
	public enum ObjectVerticalMovingDirection
	{
		None,
		Top,
		Bottom
	};
	#endregion ObjectVerticalMovingDirection
}
