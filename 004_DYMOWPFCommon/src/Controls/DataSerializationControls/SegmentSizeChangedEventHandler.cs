using System.Windows;

namespace DYMO.WPFCommon.Controls.DataSerializationControls
{
	#region SegmentSizeChangedEventHandler
	/// <summary>
	/// SegmentSizeChangedEventHandler
	/// </summary>
	public delegate void SegmentSizeChangedEventHandler(object sender, SegmentSizeChangedEventArgs e);
	#endregion SegmentSizeChangedEventHandler
}
