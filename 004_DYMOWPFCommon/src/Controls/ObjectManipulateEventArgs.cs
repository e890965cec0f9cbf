using System.Windows;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// Raised while an edit frame is moved or resized: the frame bounds, the bounds of the whole
	/// selection and, for a resize, the thumb dragged and the directions it moves in.
	/// </summary>
	public class ObjectManipulateEventArgs : RoutedEventArgs
	{
		public ObjectManipulateEventArgs(RoutedEvent routedEvent, object source, Rect bounds, Point position)
			: base(routedEvent, source)
		{
			Bounds = bounds;
			Position = position;
		}

		public ObjectManipulateEventArgs(RoutedEvent routedEvent, object source, Rect bounds, bool isResize, Rect groupBounds, bool isStart)
			: base(routedEvent, source)
		{
			Bounds = bounds;
			IsResize = isResize;
			GroupBounds = groupBounds;
			IsStart = isStart;
		}

		public ObjectManipulateEventArgs(RoutedEvent routedEvent, object source, Rect bounds, bool isResize, Rect groupBounds,
			ObjectVerticalMovingDirection resizeV, ObjectHorizonMovingDirection resizeH, bool checkAspectRatio, string thumbName)
			: this(routedEvent, source, bounds, isResize, groupBounds, false)
		{
			vDirection = resizeV;
			hDirection = resizeH;
			checkAspecratio = checkAspectRatio;
			ThumbName = thumbName;
		}

		public Rect Bounds { get; private set; }

		public Point Position { get; private set; }

		public bool IsResize { get; set; }

		public Rect GroupBounds { get; private set; }

		public bool IsStart { get; private set; }

		public ObjectVerticalMovingDirection vDirection { get; private set; }

		public ObjectHorizonMovingDirection hDirection { get; private set; }

		public bool checkAspecratio { get; private set; }

		public string ThumbName { get; private set; }
	}
}
