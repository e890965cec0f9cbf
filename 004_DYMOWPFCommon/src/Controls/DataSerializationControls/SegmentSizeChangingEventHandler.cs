using System.Windows;

namespace DYMO.WPFCommon.Controls.DataSerializationControls
{
	#region SegmentSizeChangingEventHandler
	/// <summary>
	/// SegmentSizeChangingEventHandler
	/// </summary>
	public delegate void SegmentSizeChangingEventHandler(object sender, SegmentSizeChangingEventArgs e);
	#endregion SegmentSizeChangingEventHandler
}
