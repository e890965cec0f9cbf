/*
 * Handler signatures for segment changing and segment changed events, each with own arguments.
 */
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.Controls
{
	#region Delegates
	public delegate void SegmentChangedEventHandler(object sender, SegmentChangedEventArgs e);
	public delegate void SegmentChangingEventHandler(object sender, SegmentChangingEventArgs e);
	#endregion Delegates
}
