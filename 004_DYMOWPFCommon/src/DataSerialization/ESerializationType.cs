namespace DYMO.WPFCommon.DataSerialization
{
	#region ESerializationType
	/// <summary>
	/// ESerializationType
	/// </summary>
	public enum ESerializationType { Sequential, Simultaneous }
	#endregion ESerializationType
}
