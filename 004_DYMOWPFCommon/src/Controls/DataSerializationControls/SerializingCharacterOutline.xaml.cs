namespace DYMO.WPFCommon.Controls.DataSerializationControls
{
	using DYMO.Common;
	using DYMO.WPFCommon.DataSerialization;
	using DYMO.WPFCommon.HelperClasses;

	using System;
	using System.Linq;
	using System.Media;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Media;

	/// <summary>
	/// Interaction logic for SerializingCharacterOutline.xaml
	/// </summary>
	public partial class SerializingCharacterOutline : UserControl
	{
		#region Static Variables

		/// <summary>
		/// The remove segment button click event
		/// </summary>
		public static readonly RoutedEvent btnRemoveSegment_ClickEvent = EventManager.RegisterRoutedEvent(
			"btnRemoveSegment_Click",
			RoutingStrategy.Bubble,
			typeof(RoutedEventHandler),
			typeof(SerializingCharacterOutline));

		/// <summary>
		/// The segment property
		/// </summary>
		public static readonly DependencyProperty segmentProperty = DependencyProperty.Register("segment", typeof(SerializationSegment), typeof(SerializingCharacterOutline));

		/// <summary>
		/// The isselected property
		/// </summary>
		public static readonly DependencyProperty IsselectedProperty = DependencyProperty.Register("Isselected", typeof(bool), typeof(SerializingCharacterOutline),
			new PropertyMetadata(sIsselectedChanged));

		/// <summary>
		/// The on segment size changing event
		/// </summary>
		public static readonly RoutedEvent OnSegmentSizeChangingEvent = EventManager.RegisterRoutedEvent(
			"OnSegmentSizeChanging",
			RoutingStrategy.Bubble,
			typeof(SegmentSizeChangingEventHandler),
			typeof(SerializingCharacterOutline));

		/// <summary>
		/// The on segment size changed event
		/// </summary>
		public static readonly RoutedEvent OnSegmentSizeChangedEvent = EventManager.RegisterRoutedEvent(
			"OnSegmentSizeChanged",
			RoutingStrategy.Bubble,
			typeof(SegmentSizeChangedEventHandler),
			typeof(SerializingCharacterOutline));
		#endregion
		
		#region Variables

		/// <summary>
		/// The diable remove button
		/// </summary>
		private bool DiableRemoveButton;

		/// <summary>
		/// The origin point
		/// </summary>
		private Point originPoint = new Point(0, 0);

		/// <summary>
		/// The startIndex
		/// </summary>
		private int startIndex;

		/// <summary>
		/// The endIndex
		/// </summary>
		private int endIndex;

		/// <summary>
		/// The rowIndex
		/// </summary>
		private int rowIndex;

		/// <summary>
		/// The minimum width
		/// </summary>
		private double minWidth;

		/// <summary>
		/// Is Drag started
		/// </summary>
		private bool handledrag = true;

		/// <summary>
		/// The is numeric
		/// </summary>
		private bool IsNumeric;
		#endregion

		#region Contructor
		/// <summary>
		/// Initializes a new instance of the <see cref="SerializingCharacterOutline" /> class.
		/// </summary>
		public SerializingCharacterOutline()
		{
			this.InitializeComponent();
			this.Loaded += new RoutedEventHandler(SerializingCharacterOutline_Loaded);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializingCharacterOutline" /> class.
		/// </summary>
		/// <param name="_disableRemoveButton">if set to <c>true</c> [disable remove button].</param>
		/// <param name="sIndex">The s index.</param>
		/// <param name="eIndex">The e index.</param>
		/// <param name="_rowIndex">Index of the _row.</param>
		/// <param name="_minWidth">The _min width.</param>
		public SerializingCharacterOutline(bool _disableRemoveButton, int sIndex, int eIndex, int _rowIndex, double _minWidth)
			: this()
		{
			// The start, end and row indices identify this segment to the parent selector's
			// checks. minWidth is the lower bound for shrinking drags.
			this.DiableRemoveButton = _disableRemoveButton;
			this.startIndex = sIndex;
			this.endIndex = eIndex;
			this.rowIndex = _rowIndex;
			this.minWidth = _minWidth;
		}
		#endregion

		#region Dependency Properties

		/// <summary>
		/// Gets or sets the segment.
		/// </summary>
		/// <value>
		/// The segment.
		/// </value>
		public SerializationSegment segment
		{
			get { return (SerializationSegment)GetValue(segmentProperty); }
			set { SetValue(segmentProperty, value); }
		}

		/// <summary>
		/// Ses the isselected changed. This method is called when Isselected property value changed.
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <param name="args">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private static void sIsselectedChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
		{
			SerializingCharacterOutline scope = obj as SerializingCharacterOutline;
			if (scope.Isselected)
			{
				// A missing resource key gives a null brush, which leaves the outline without a
				// stroke.
				scope.PART_Rectangle.Stroke = System.Windows.Application.Current.Resources["active_newBrush"] as Brush;
			}
			else
			{
				scope.PART_Rectangle.Stroke = System.Windows.Application.Current.Resources["active_hoverSecondLevelBrush"] as Brush;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is isselected; otherwise, <c>false</c>.
		/// </value>
		public bool Isselected
		{
			get { return (bool)GetValue(IsselectedProperty); }
			set
			{
				SetValue(IsselectedProperty, value);
			}
		}

		/// <summary>
		/// Occurs when [on segment size changing].
		/// </summary>
		public event SegmentSizeChangingEventHandler OnSegmentSizeChanging
		{
			add
			{
				AddHandler(OnSegmentSizeChangingEvent, value);
			}

			remove
			{
				RemoveHandler(SerializingCharacterOutline.OnSegmentSizeChangingEvent, value);
			}
		}

		/// <summary>
		/// Occurs when [on segment size changed].
		/// </summary>
		public event SegmentSizeChangedEventHandler OnSegmentSizeChanged
		{
			add
			{
				AddHandler(SerializingCharacterOutline.OnSegmentSizeChangedEvent, value);
			}

			remove
			{
				RemoveHandler(SerializingCharacterOutline.OnSegmentSizeChangedEvent, value);
			}
		}
		#endregion

		#region Override Methods
		/// <summary>
		/// Called when [mouse enter].
		/// </summary>
		/// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs" /> instance containing the event data.</param>
		protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
		{
			// The thumbs and the remove button appear only while the pointer is over the outline.
			SetVisibility(Visibility.Visible);
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Called when [mouse capture lost].
		/// </summary>
		/// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs" /> instance containing the event data.</param>
		protected override void OnLostMouseCapture(System.Windows.Input.MouseEventArgs e)
		{
			base.OnLostMouseCapture(e);
		}

		/// <summary>
		/// Called when [mouse leave].
		/// </summary>
		/// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs" /> instance containing the event data.</param>
		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			SetVisibility(Visibility.Collapsed);
		}
		#endregion

		/// <summary>
		/// Handles the Loaded event of the SerializingCharacterOutline control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void SerializingCharacterOutline_Loaded(object sender, RoutedEventArgs e)
		{
			btnRemoveSegment.Click -= new RoutedEventHandler(btnRemoveSegment_Click);
			btnRemoveSegment.Click += new RoutedEventHandler(btnRemoveSegment_Click);
			this.RemoveHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(Seg_DragStart));
			this.RemoveHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Seg_DragDelta));
			this.RemoveHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OSeg_DragCompleted));
			// Drag events from both thumbs bubble up to the control, and the handlers tell them
			// apart by OriginalSource name.
			this.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(Seg_DragStart));
			this.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Seg_DragDelta));
			this.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OSeg_DragCompleted));
		}

		/// <summary>
		/// Handles the DragStart event of the Seg control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.Primitives.DragStartedEventArgs"/> instance containing the event data.</param>
		private void Seg_DragStart(object sender, DragStartedEventArgs e)
		{
			var tempThumb = e.OriginalSource as Thumb;
			if (tempThumb == null)
			{
				// A drag that does not come from a thumb clears handledrag, so its deltas are
				// ignored.
				this.handledrag = false;
				return;
			}
			else
			{
				this.handledrag = true;
			}

			// Store original position and width
			originPoint = new Point(Canvas.GetLeft(this), this.ActualWidth);
			// This is evaluated once per drag and reused for each delta check.
			IsNumeric = Tools.IsNumeric(segment.CurrentValue);
			// A refused start does not cancel the thumb's drag, but with handledrag false every
			// delta is ignored.
			if (tempThumb.Name == "Thumb_Left" && !IsGoodToStartDrag(true))
			{
				this.handledrag = false;
			}
			else if (tempThumb.Name == "Thumb_Right" && !IsGoodToStartDrag(false))
			{
				this.handledrag = false;
			}

			e.Handled = true;
		}

		/// <summary>
		/// Handles the DragDelta event of the Seg control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.Primitives.DragDeltaEventArgs"/> instance containing the event data.</param>
		private void Seg_DragDelta(object sender, DragDeltaEventArgs e)
		{
			var tempThumb = e.OriginalSource as Thumb;
			// Once handledrag is false, the rest of the drag does nothing. Only the next
			// DragStarted resets it.
			if (tempThumb == null || this.handledrag == false)
			{
				return;
			}

			// Adding the horizontal change to the left property of Canvas
			// effectively dragging the UIElement
			double leftval = Canvas.GetLeft(this);
			// Left and width start at their current values, so a refused step still raises
			// Changing with the size unchanged.
			double wdthval = this.ActualWidth; // width here

			if (tempThumb.Name == "Thumb_Left")
			{
				double leftval1 = Canvas.GetLeft(this);
				double wdthval1 = this.ActualWidth; // width here
				// The left edge may not move past the canvas origin.
				if (leftval1 + e.HorizontalChange >= 0)
				{
					// Moving left grows the outline and is always within minWidth. Moving right
					// must keep the width at or above minWidth, so width 40, minWidth 10 and
					// change +35 give 5 and are refused.
					if (e.HorizontalChange <= 0 || (wdthval1 - e.HorizontalChange >= this.minWidth))
					{
						if (e.HorizontalChange <= 0)
						{
							// Only growth is validated. X is how far the left edge has moved out
							// from its start, so origin left 100, current left 90 and change -5
							// give 15. Y is NaN, which marks a left-edge check.
							if (IsGoodToDragging(new Point((originPoint.X - (leftval1 + e.HorizontalChange)), double.NaN), IsNumeric))
							{
								leftval = leftval1 + e.HorizontalChange;
								wdthval = wdthval1 - e.HorizontalChange;
							}
							else
							{
								// A refused growth step ends the whole drag, not just this step.
								this.handledrag = false;
							}
						}
						else
						{
							leftval = leftval1 + e.HorizontalChange;
							wdthval = wdthval1 - e.HorizontalChange;
						}
					}
				}
			}
			else if (tempThumb.Name == "Thumb_Right")
			{
				double wdthval1 = this.ActualWidth; // width here
				// On the right, growth is always allowed through this test, and shrinking stops at
				// minWidth.
				if (e.HorizontalChange >= 0 || wdthval1 + e.HorizontalChange >= this.minWidth)
				{
					if (e.HorizontalChange >= 0)
					{
						// Y is the growth beyond the start width, so start 50, current 60 and
						// change +4 give 14. X is NaN, which marks a right-edge check.
						if (IsGoodToDragging(new Point(double.NaN, (wdthval1 + e.HorizontalChange) - originPoint.Y), IsNumeric))
						{
							wdthval = wdthval1 + e.HorizontalChange;
						}
						else
						{
							this.handledrag = false;
						}
					}
					else
					{
						wdthval = wdthval1 + e.HorizontalChange;
					}
				}
			}

			// Listeners may replace NewPoint, and the outline takes its left and width from the
			// args, not from the local values.
			var changingArgs = new SegmentSizeChangingEventArgs(OnSegmentSizeChangingEvent, this, originPoint, new Point(leftval, wdthval));
			this.RaiseEvent(changingArgs);
			Canvas.SetLeft(this, changingArgs.NewPoint.X);
			this.Width = changingArgs.NewPoint.Y;
		}

		/// <summary>
		/// Handles the DragCompleted event of the OSeg control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.Primitives.DragCompletedEventArgs"/> instance containing the event data.</param>
		private void OSeg_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			// A net width change under 2 px counts as no resize, so start 50 and end 51.5 report
			// nothing and originPoint is kept.
			if (Math.Abs(this.ActualWidth - originPoint.Y) < 2)
			{
				return;
			}

			var originNewPoint = new Point(Canvas.GetLeft(this), this.ActualWidth);

			var x = new SegmentSizeChangedEventArgs(OnSegmentSizeChangedEvent, this, originPoint, originNewPoint);
			this.RaiseEvent(x);
			// The origin is cleared only after a reported resize.
			originPoint = new Point(0, 0);
		}

		/// <summary>
		/// Handles the Click event of the btnRemoveSegment control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void btnRemoveSegment_Click(object sender, RoutedEventArgs e)
		{
			// RaiseEvent runs the handlers synchronously, so the wait cursor covers the whole
			// removal handling.
			using (new WaitCursor())
			{
				var arg = new RoutedEventArgs(btnRemoveSegment_ClickEvent, this);
				this.RaiseEvent(arg);
			}
		}

		/// <summary>
		/// Sets the visibility.
		/// </summary>
		/// <param name="visibilityValue">The visibility value.</param>
		private void SetVisibility(Visibility visibilityValue)
		{
			this.Thumb_Left.Visibility = visibilityValue;
			this.Thumb_Right.Visibility = visibilityValue;
			// When removal is disabled, the button keeps its Collapsed state from the XAML.
			if (!DiableRemoveButton)
			{
				btnRemoveSegment.Visibility = visibilityValue;
			}
		}

		/// <summary>
		/// Determines whether this instance [can check drag point] the specified origin point.
		/// </summary>
		/// <param name="checkValue">The origin pointer value.</param>
		/// <param name="isNumeric">Requesting the segment is a Numeric segment or not.</param>
		/// <returns>
		///   <c>true</c> if this instance [can check drag point] the specified new point; otherwise, <c>false</c>.
		/// </returns>
		private bool IsGoodToDragging(Point checkValue, bool isNumeric)
		{
			var isGoodToGo = true;
			// The enclosing SerializingCharacterSelector makes the decision, given this segment's
			// indices, row, the proposed change and whether the value is numeric.
			var serializingControl = VisualTreeHelpers.FindVisualParent<SerializingCharacterSelector>(this);
			isGoodToGo = serializingControl.IsValidated(this.startIndex, this.endIndex, this.rowIndex, checkValue, isNumeric);
			return isGoodToGo;
		}

		/// <summary>
		/// Determines whether this instance [is good to start drag] the specified is left.
		/// </summary>
		/// <param name="isLeft">if set to <c>true</c> [is left].</param>
		/// <returns>Determines whether this instance [is good to start drag]</returns>
		private bool IsGoodToStartDrag(bool isLeft)
		{
			var serializingControl = VisualTreeHelpers.FindVisualParent<SerializingCharacterSelector>(this);
			// Left drags look for the nearest Fixed segment in the same row that starts before
			// this one. Right drags look for a Fixed segment that ends after it. If one exists,
			// the drag may start.
			var found = serializingControl.SegmentList.Where(s => s.RowOrder == this.rowIndex && s.startindx < this.startIndex && s.SegmentType == ESegmentType.Fixed)
				.OrderByDescending(s => s.startindx).FirstOrDefault();
			if (!isLeft)
			{
				found = serializingControl.SegmentList.Where(s => s.RowOrder == this.rowIndex && s.endindx > this.endIndex && s.SegmentType == ESegmentType.Fixed)
				.OrderByDescending(s => s.startindx).FirstOrDefault();
			}

			if (found != null)
			{
				return true;
			}

			// Without such a neighbour, the drag may start only if this segment's value has more
			// than one character. An unknown start index refuses it.
			var existing1 = serializingControl.SegmentList.Where(s => s.RowOrder == this.rowIndex && s.startindx == this.startIndex).FirstOrDefault();
			if (existing1 == null)
			{
				return false;
			}

			return existing1.CurrentValue.Length > 1;
		}
	}
}
