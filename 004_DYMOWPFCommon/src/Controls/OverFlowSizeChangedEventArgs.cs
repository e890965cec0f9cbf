using System;
using System.Windows;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// Raised by an overflow edit box when its size changes: the new bounds (if moved), its angle
	/// and which dimensions changed.
	/// </summary>
	public class OverFlowSizeChangedEventArgs : EventArgs
	{
		public OverFlowSizeChangedEventArgs(int angle, bool widthChanged, bool heightChanged)
			: this(Rect.Empty, angle, widthChanged, heightChanged)
		{
		}

		public OverFlowSizeChangedEventArgs(Rect bounds, int angle, bool widthChanged, bool heightChanged)
		{
			Bounds = bounds;
			Angle = angle;
			WidthChanged = widthChanged;
			HeightChanged = heightChanged;
		}

		public Rect Bounds { get; private set; }

		public int Angle { get; private set; }

		public bool WidthChanged { get; private set; }

		public bool HeightChanged { get; private set; }
	}

	public delegate void ContinuousReSizeEventHandler(object sender, ContinuousReSizeEventArgs e);

	/// <summary>
	/// Asks the continuous label to resize to the text of an overflow edit box.
	/// </summary>
	public class ContinuousReSizeEventArgs : RoutedEventArgs
	{
		public ContinuousReSizeEventArgs(RoutedEvent routedEvent, object source, Rect originalBounds, DymoTextBlock overFlowTextBlock)
			: base(routedEvent, source)
		{
			OriginalBounds = originalBounds;
			OverFlowTextBlock = overFlowTextBlock;
		}

		public Rect OriginalBounds { get; private set; }

		public DymoTextBlock OverFlowTextBlock { get; private set; }
	}
}
