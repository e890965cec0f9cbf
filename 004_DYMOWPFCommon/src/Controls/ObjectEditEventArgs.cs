namespace DYMO.WPFCommon.Controls
{
	#region ObjectFrameIsSelectedChangedEventHandler
	/// <summary>
	/// ObjectFrameIsSelectedChangedEventHandler
	/// </summary>
	public delegate void ObjectFrameIsSelectedChangedEventHandler(object sender, ObjectFrameIsSelectedChangedArgs r);
	#endregion ObjectFrameIsSelectedChangedEventHandler
}
