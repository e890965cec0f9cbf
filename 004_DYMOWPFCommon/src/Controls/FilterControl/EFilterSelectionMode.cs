namespace DYMO.WPFCommon.Controls.FilterControl
{
	#region EFilterSelectionMode
	/// <summary>
	/// EFilterSelectionMode
	/// </summary>
	public enum EFilterSelectionMode { Details, Preview }
	#endregion EFilterSelectionMode
	
	#region ESearchOrder
	/// <summary>
	/// ESearchOrder
	/// </summary>
	public enum ESearchOrder { SearchThenFilter, FilterThenSearch }
	#endregion ESearchOrder
}
