using System.Windows;

using DrawingMode = DYMO.WPFCommon.Controls.EditFrame.DrawingMode;

namespace DYMO.WPFCommon.Controls
{
	#region ObjectEditEventHandler
	/// <summary>
	/// ObjectEditEventHandler
	/// </summary>
	public delegate void ObjectEditEventHandler(object sender, ObjectEditEventArgs e);
	#endregion ObjectEditEventHandler
}
