namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// Where selected objects are aligned: to an edge or centre of the label, or of the objects.
	/// </summary>
	public enum AlignType
	{
		LabelLeft, LabelRight, LabelTop, LabelBottom, LabelHCenter, LabelVCenter,
		ObjectLeft, ObjectRight, ObjectTop, ObjectBottom, ObjectHCenter, ObjectVCenter
	}

	/// <summary>
	/// The side of an ArrowPanel its arrow points from.
	/// </summary>
	public enum ArrowAlignment
	{
		Left, Top, Right, Bottom
	}
}
