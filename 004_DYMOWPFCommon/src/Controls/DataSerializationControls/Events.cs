namespace DYMO.WPFCommon.Controls.DataSerializationControls
{
	using System.Windows;

	/// <summary>
	/// Event argument with root width change
	/// </summary>
	public class SegmentSizeChangingEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DYMO.WPFCommon.Controls.DataSerializationControls.SegmentSizeChangingEventArgs" /> class.
		/// </summary>
		/// <param name="routedevent">The routedevent.</param>
		/// <param name="source">The source.</param>
		/// <param name="oldPoint">The old point.</param>
		/// <param name="newPoint">The new point.</param>
		public SegmentSizeChangingEventArgs(RoutedEvent routedevent, object source, System.Windows.Point oldPoint, System.Windows.Point newPoint)
			: base(routedevent, source)
		{
			Source = source;
			// X holds the Canvas left offset and Y holds the width. Neither is a screen position.
			OldPoint = oldPoint;
			// NewPoint is settable so a handler can adjust the proposed left and width. The
			// outline applies whatever it holds after the event returns.
			NewPoint = newPoint;
		}

		/// <summary>
		/// Gets the old point.
		/// </summary>
		/// <value>
		/// The old point.
		/// </value>
		public System.Windows.Point OldPoint { get; private set; }

		/// <summary>
		/// Gets or sets the new point.
		/// </summary>
		/// <value>
		/// The new point.
		/// </value>
		public System.Windows.Point NewPoint { get; set; }
	}

	/// <summary>
	/// Event argument with root width change
	/// </summary>
	public class SegmentSizeChangedEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SegmentSizeChangedEventArgs"/> class.
		/// </summary>
		/// <param name="routedevent">The routedevent.</param>
		/// <param name="source">The source.</param>
		/// <param name="_oldPoint">The old point.</param>
		/// <param name="_newPoint">The new point.</param>
		public SegmentSizeChangedEventArgs(RoutedEvent routedevent, object source, System.Windows.Point _oldPoint, System.Windows.Point _newPoint)
			: base(routedevent, source)
		{
			Source = source;
			// oldPoint is the left and width when the drag started, and newPoint is the left and
			// width once it completed.
			oldPoint = _oldPoint;
			newPoint = _newPoint;
		}

		/// <summary>
		/// Gets the old point.
		/// </summary>
		/// <value>
		/// The old point.
		/// </value>
		public System.Windows.Point oldPoint { get; private set; }

		/// <summary>
		/// Gets the new point.
		/// </summary>
		/// <value>
		/// The new point.
		/// </value>
		public System.Windows.Point newPoint { get; private set; }
	}
}
