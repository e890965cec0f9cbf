namespace DYMO.WPFCommon.DataSerialization
{
	#region ESerializationDirection
	/// <summary>
	/// ESerializationDirection
	/// </summary>
	public enum ESerializationDirection { Row, Column }
	#endregion ESerializationDirection
}
