namespace DYMO.WPFCommon.Controls
{
	#region Delegates
	/// <summary>
	/// Raised after the set of selected label objects has changed.
	/// </summary>
	public delegate void ObjectSelectionChangedEventHandler(object sender, ObjectSelectionChangedEventArgs e);
	#endregion Delegates
}
