/*
 * Horizontal direction an object is moving, with None for no horizontal movement.
 */
namespace DYMO.WPFCommon.Controls
{
	#region ObjectHorizonMovingDirection
	/// <summary>
	/// ObjectHorizonMovingDirection
	/// </summary>
	public enum ObjectHorizonMovingDirection
	{
		None,
		Left,
		Right
	};
	#endregion ObjectHorizonMovingDirection
}
