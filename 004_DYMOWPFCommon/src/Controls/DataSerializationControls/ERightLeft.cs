/*
 * Names a side, right or left, for the data serialization controls.
 */
namespace DYMO.WPFCommon.Controls.DataSerializationControls
{
	#region ERightLeft
	/// <summary>
	/// ERightLeft
	/// </summary>
	public enum ERightLeft
	{
		Right,
		Left
	};
	#endregion ERightLeft
}
