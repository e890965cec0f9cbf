using System.Windows;


namespace DYMO.WPFCommon.Controls
{
	#region ObjectManipulateHandle
	/// <summary>
	/// ObjectManipulateEventHandler
	/// </summary>
	public delegate void ObjectManipulateEventHandler(object sender, ObjectManipulateEventArgs e);
	#endregion ObjectManipulateHandle
}
