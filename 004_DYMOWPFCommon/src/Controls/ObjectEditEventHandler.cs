using System.Windows;


namespace DYMO.WPFCommon.Controls
{
	#region ObjectEditEventHandler
	/// <summary>
	/// ObjectEditEventHandler
	/// </summary>
	public delegate void ObjectEditEventHandler(object sender, ObjectEditEventArgs e);
	#endregion ObjectEditEventHandler
}
