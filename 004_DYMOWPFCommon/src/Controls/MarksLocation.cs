/*
 * Two placements for marks: up or down.
 */
namespace DYMO.WPFCommon.Controls
{
	#region MarksLocation
	/// <summary>
	/// MarksLocation
	/// </summary>
	public enum MarksLocation
	{
		Up,
		Down
	}
	#endregion MarksLocation
}
