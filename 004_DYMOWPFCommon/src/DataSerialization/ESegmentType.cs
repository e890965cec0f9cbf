namespace DYMO.WPFCommon.DataSerialization
{
	#region ESegmentType
	/// <summary>
	/// ESegmentType
	/// </summary>
	public enum ESegmentType { Variable, Fixed, NongeneratableElement }
	#endregion ESegmentType
}
