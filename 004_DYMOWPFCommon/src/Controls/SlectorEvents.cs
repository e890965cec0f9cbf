namespace DYMO.WPFCommon.Controls
{
	using DYMO.WPFCommon.DataSerialization;

	using System.Windows;

	/// <summary>
	/// Segment Change data structure
	/// </summary>
	public struct SegmentChangeData
	{
		/// <summary>
		/// The index diff
		/// </summary>
		public readonly double IndexDiff;

		/// <summary>
		/// The is added
		/// </summary>
		public readonly bool IsAdded;

		/// <summary>
		/// The is left
		/// </summary>
		public readonly bool IsLeft;

		/// <summary>
		/// Initializes a new instance of the <see cref="SegmentChangeData"/> struct.
		/// </summary>
		/// <param name="indexDiff">The index difference.</param>
		/// <param name="isAdded">if set to <c>true</c> [is added].</param>
		/// <param name="isLeft">if set to <c>true</c> [is left].</param>
		public SegmentChangeData(double indexDiff, bool isAdded, bool isLeft)
		{
			// The fields are readonly, so a changed diff always means building a new instance.
			this.IndexDiff = indexDiff;
			this.IsAdded = isAdded;
			this.IsLeft = isLeft;
		}
	}

	/// <summary>
	/// Segment change event argument
	/// </summary>
	public class SegmentChangingEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SegmentChangingEventArgs"/> class.
		/// </summary>
		/// <param name="routedevent">The routedevent.</param>
		/// <param name="source">The source.</param>
		/// <param name="selectedSegment">The selected segment.</param>
		/// <param name="newIndexDiff">The new index diff.</param>
		public SegmentChangingEventArgs(
			RoutedEvent routedevent,
			object source,
			SerializationSegment selectedSegment,
			SegmentChangeData newIndexDiff)
			: base(routedevent, source)
		{
			Source = source;
			// SelectedSegment cannot be changed after construction. Only the index diff can be
			// adjusted by handlers.
			this.SelectedSegment = selectedSegment;
			this.NewIndexDiff = newIndexDiff;
		}

		/// <summary>
		/// Gets the selected segment.
		/// </summary>
		/// <value>
		/// The selected segment.
		/// </value>
		public SerializationSegment SelectedSegment { get; private set; }

		/// <summary>
		/// Gets the new index diff.
		/// </summary>
		/// <value>
		/// The new index diff.
		/// </value>
		public SegmentChangeData NewIndexDiff { get; private set; }

		/// <summary>
		/// Sets the index of the new diff.
		/// </summary>
		/// <param name="value">The value.</param>
		public void SetNewIndexDiffValue(double value)
		{
			// The whole struct is replaced, keeping IsAdded and IsLeft, so a handler changes only
			// the diff that the raiser reads back.
			this.NewIndexDiff = new SegmentChangeData(
				value, this.NewIndexDiff.IsAdded, this.NewIndexDiff.IsLeft);
		}
	}

	/// <summary>
	/// Segment chane event argument
	/// </summary>
	public class SegmentChangedEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SegmentChangedEventArgs"/> class.
		/// </summary>
		/// <param name="routedevent">The routedevent.</param>
		/// <param name="source">The source.</param>
		/// <param name="selectedSegment">The selected segment.</param>
		/// <param name="newIndexDiff">The new index diff.</param>
		public SegmentChangedEventArgs(
			RoutedEvent routedevent,
			object source,
			SerializationSegment selectedSegment,
			SegmentChangeData newIndexDiff)
			: base(routedevent, source)
		{
			// Unlike the Changing args, these carry a final result and stay read-only after
			// construction.
			Source = source;
			this.SelectedSegment = selectedSegment;
			this.NewIndexDiff = newIndexDiff;
		}

		/// <summary>
		/// Gets the selected segment.
		/// </summary>
		/// <value>
		/// The selected segment.
		/// </value>
		public SerializationSegment SelectedSegment { get; private set; }

		/// <summary>
		/// Gets the new index diff.
		/// </summary>
		/// <value>
		/// The new index diff.
		/// </value>
		public SegmentChangeData NewIndexDiff { get; private set; }
	}
}
