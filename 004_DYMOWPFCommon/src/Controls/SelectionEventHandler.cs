namespace DYMO.WPFCommon.Controls
{
	#region SelectionEventHandler
	/// <summary>
	/// SelectionEventHandler
	/// </summary>
	public delegate void SelectionEventHandler(object sender, SelectionEventArgs arg);
	#endregion SelectionEventHandler
}
