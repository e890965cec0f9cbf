using System.Windows;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.Controls
{
	#region ObjectFrameIsSelectedChangedEventHandler
	/// <summary>
	/// ObjectFrameIsSelectedChangedEventHandler
	/// </summary>
	public delegate void ObjectFrameIsSelectedChangedEventHandler(object sender, ObjectFrameIsSelectedChangedArgs r);
	#endregion ObjectFrameIsSelectedChangedEventHandler

	/// <summary>
	/// Raised by an edit frame when its object is selected or deselected.
	/// </summary>
	public class ObjectFrameIsSelectedChangedArgs : RoutedEventArgs
	{
		public ObjectFrameIsSelectedChangedArgs(RoutedEvent routedEvent, object source, LabelObject labelObject, bool isSelected)
			: base(routedEvent, source)
		{
			LabelObject = labelObject;
			IsSelected = isSelected;
		}

		public LabelObject LabelObject { get; private set; }

		public bool IsSelected { get; private set; }
	}

	/// <summary>
	/// Raised by an edit frame when its bounds change: the new bounds and the change made.
	/// </summary>
	public class ObjectEditEventArgs : RoutedEventArgs
	{
		public ObjectEditEventArgs(RoutedEvent routedEvent, object source, Rect bounds, Rect change)
			: base(routedEvent, source)
		{
			Bounds = bounds;
			Change = change;
		}

		public Rect Bounds { get; private set; }

		public Rect Change { get; private set; }
	}
}
