/*
 * Hosts a draggable panel for editing how a label's data table is split into serialization
 * segments, working against a SerializationSegments model supplied through a dependency property.
 * Becoming visible snapshots the model's data table, subscribes to the model's PropertyChanged,
 * and builds one SegmentControl per variable segment, laid out side by side on a canvas. Becoming
 * collapsed undoes all of this. Reordering by drag or by the left and right buttons shifts the
 * neighbouring control, updates the model's serialize order, then rebuilds the controls and
 * reapplies the serialization. Apply, Cancel, the window button and Escape all end in
 * closeSerialization, which hands a data mapping to LabelEditFrameMediator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using DYMO.WPFCommon;
using System.Data;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.DataSerialization;
using DYMO.WPFCommon.HelperClasses;
using Thickness = System.Windows.Thickness;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Interaction logic for SerializationControl.xaml
    /// </summary>
	public partial class SerializationControl : UserControl
	{
		#region Dependency Properties
		/// <summary>
		/// Defaults to false and is cleared by closeSerialization.
		/// </summary>
		public static readonly DependencyProperty IsOpenProperty =
			DependencyProperty.Register("IsOpen", typeof(Boolean), typeof(SerializationControl), new FrameworkPropertyMetadata(false));
		
		/// <summary>
		/// The model edited by this control. It must be set before the control becomes visible,
		/// because the visibility handler reads its data table at once. It is set to null again
		/// when the control collapses.
		/// </summary>
		public static readonly DependencyProperty SerializingSegmentsProperty =
			DependencyProperty.Register("SerializingSegments", typeof(SerializationSegments), typeof(SerializationControl));

		/// <summary>
		/// Working table exposed to the caller. It is replaced by copies of the model's serialized
		/// table as that changes, and reset to the snapshot taken on opening when the edit is
		/// cancelled.
		/// </summary>
		public static DependencyProperty CurrentDataTableProperty =
			DependencyProperty.Register("CurrentDataTable", typeof(System.Data.DataTable), typeof(SerializationControl),
				new FrameworkPropertyMetadata(OnCurrenDataTableChanged));

		/// <summary>
		/// Set false on each opening and true only when Apply commits a serialization.
		/// </summary>
		public static readonly DependencyProperty IsSerializationAppliedProperty =
			DependencyProperty.Register("IsSerializationApplied", typeof(Boolean), typeof(SerializationControl));

		/// <summary>
		/// True from the moment the control becomes visible until it collapses again.
		/// </summary>
		public static readonly DependencyProperty IsSettingDataFromSerializationProperty =
			DependencyProperty.Register("IsSettingDataFromSerialization", typeof(Boolean), typeof(SerializationControl));

		/// <summary>
		/// Copied into the model's Direction each time the control becomes visible.
		/// </summary>
		public static readonly DependencyProperty DirectionProperty =
			DependencyProperty.Register("Direction", typeof(ESerializationDirection), typeof(SerializationControl));
		#endregion //Dependency Properties

		#region Public Properties
		public Boolean IsOpen
		{
			get { return (Boolean)GetValue(IsOpenProperty); }
			set { SetValue(IsOpenProperty, value); }
		}

		public SerializationSegments SerializingSegments
		{
			get { return (SerializationSegments)GetValue(SerializingSegmentsProperty); }
			set { SetValue(SerializingSegmentsProperty, value); }
		}

		public System.Data.DataTable CurrentDataTable
		{
			get { return (System.Data.DataTable)GetValue(CurrentDataTableProperty); }
			set { SetValue(CurrentDataTableProperty, value); }
		}

		private static void OnCurrenDataTableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			// ignore
		}

		public Boolean IsSerializationApplied
		{
			get { return (Boolean)GetValue(IsSerializationAppliedProperty); }
			set { SetValue(IsSerializationAppliedProperty, value); }
		}

		public Boolean IsSettingDataFromSerialization
		{
			get { return (Boolean)GetValue(IsSettingDataFromSerializationProperty); }
			set { SetValue(IsSettingDataFromSerializationProperty, value); }
		}

		public ESerializationDirection Direction
		{
			get { return (ESerializationDirection)GetValue(DirectionProperty); }
			set { SetValue(DirectionProperty, value); }
		}

		private DelegateCommand _learnMoreCommand;
		/// <summary>
		/// Created on first read and reused afterwards.
		/// </summary>
		public ICommand LearnMoreCommand
		{
			get
			{
				if (_learnMoreCommand == null)
					_learnMoreCommand = new DelegateCommand(LearnMore);
				return _learnMoreCommand;
			}
		}

		private void LearnMore()
		{
			// Asks the Help command whether topic 1002 can be shown for the main window before
			// executing it with the content topic parameter.
			if (ApplicationCommands.Help.CanExecute("1002", Application.Current.MainWindow))
			{
				ApplicationCommands.Help.Execute("ContentHelpTopic,1002", Application.Current.MainWindow);
			}
		}

		#endregion

		#region Private Properties
		/// <summary>
		/// Snapshot of the model's data table taken when the control becomes visible; every cancel
		/// path restores CurrentDataTable to it.
		/// </summary>
		private System.Data.DataTable  originTbl { get; set; }
		/// <summary>
		/// Cloned and handed back by closeSerialization when the edit is not applied, so it must be
		/// non-null on those paths.
		/// </summary>
		public DataMappingList originMapping { get; set; }

		//// segment control and viewer
		private Double segmentcontrolWidth = 58;
		/// <summary>
		/// Layout sizes in device-independent units. The 58-unit segment width is each control's
		/// slot on the canvas, so positions, drag limits and swap thresholds below are multiples or
		/// halves of it.
		/// </summary>
		private Double segmentcontrolHeight = 103;
		private Double segmentViewerWidth = 80;
		/// <summary>
		/// Lower bound for the segment canvas width, kept even when few segment controls exist.
		/// </summary>
		private Double segmentViewerMinWidth = 174;

		// control size
		private Double srollView_MinWidth = 204;
		internal Double this_MinWidth = 330;
		/// <summary>
		/// Smallest Canvas.Top allowed by setLocation, which lets the panel sit slightly above the
		/// canvas origin.
		/// </summary>
		internal Double this_minY = -35;
		#endregion

		#region c'tor
		public SerializationControl()
		{
			this.InitializeComponent();
			this.Loaded += new RoutedEventHandler(SerializationControl_Loaded);
			this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(SerializationControl_IsVisibleChanged);

			// Segment change events bubble up from the character selector and are caught here, so
			// the model can adjust or commit each move.
			this.AddHandler(SerializingCharacterSelector.OnSegmentChangingEvent, new SegmentChangingEventHandler(OnSegmentChanging));
			this.AddHandler(SerializingCharacterSelector.OnSegmentChangedEvent, new SegmentChangedEventHandler(OnSegmentChanged));

			// Button clicks inside segment text blocks and outlines are handled at this level as
			// routed events, so they arrive from any nested instance.
			this.AddHandler(DataSerializationControls.SegmentTextBlock.btnAddToSegmentClickEvent, new RoutedEventHandler(AddSegmentFromTextBlockOnClick));

			this.AddHandler(DataSerializationControls.SerializingCharacterOutline.btnRemoveSegment_ClickEvent, new RoutedEventHandler(btnRemoveSegment_OnClick));

			// Escape runs the same restore-and-close path as the Cancel button.
			var binding = new KeyBinding(this.escCommand, Key.Escape, ModifierKeys.None);
			this.InputBindings.Add(binding);
		}

		private void SerializationControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Forwarding the title's mouse-down to the thumb lets the user drag the whole panel by
			// its header.
			this.HeaderTitle.MouseLeftButtonDown += (s, args) => {
				draggingthumb.RaiseEvent(args);
			};

			// Each drag delta moves the panel through setLocation, which keeps it within the main
			// window.
			this.draggingthumb.DragDelta += (obj, args) => {
				this.setLocation(args.HorizontalChange, args.VerticalChange);
			};
			SetScrollViewSize(srollView_MinWidth);
		}

		/// <summary>
		/// Moves the panel on its canvas by the given deltas, clamped to the main window. A
		/// horizontal move is taken only while the mouse is inside the window and the new left lies
		/// strictly between 0 and window width minus panel width. Past the right edge, the panel
		/// snaps 20 units inside it. With a window 800 wide and a panel 330 wide, a new left of 500
		/// becomes 450. Zero deltas therefore pull a panel that is too far right back into view.
		/// </summary>
		private void setLocation(Double HorizontalChange, Double VerticalChange) {
			Double left = Canvas.GetLeft(this);
			Double top = Canvas.GetTop(this);
			Double newLeft = left + HorizontalChange;
			Double newTop = top + VerticalChange;

			var X = Mouse.GetPosition(Application.Current.MainWindow).X;

            if (X > 0 && newLeft > 0 && newLeft < Application.Current.MainWindow.ActualWidth - this.ActualWidth)
			{
				Canvas.SetLeft(this, newLeft);
			}
			else 
			{
				if (newLeft > Application.Current.MainWindow.ActualWidth - this.ActualWidth)
				{
					Canvas.SetLeft(this, Application.Current.MainWindow.ActualWidth - this.ActualWidth - 20);
				}
			}
			// The top is kept between this_minY and window height minus panel height. Above the
			// minimum it snaps to this_minY, while a top past the bottom limit leaves the panel
			// where it was.
			if (newTop > this_minY && newTop < Application.Current.MainWindow.ActualHeight - this.ActualHeight)
			{
				Canvas.SetTop(this, newTop);
			}
			else  if (newTop < this_minY) {
				Canvas.SetTop(this, this_minY);
			}

		}

		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			// The scroll viewer's left and bottom border shows only while the mouse is over the
			// panel.
			BDscrolViewer.BorderThickness = new Thickness(1, 0, 0, 1);
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			BDscrolViewer.BorderThickness = new Thickness(0);
		}

		void SerializationControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Collapsing tears down everything built on opening. The model subscription is removed
			// first, while the model is still set, and then the segment lists, controls and
			// snapshots are cleared.
			if (this.Visibility == System.Windows.Visibility.Collapsed)
			{
				//when the visibility goes back to collapsed remove all the the stored stuff
				RemoveEventHandler();
				SerializingSegments.serialSegments.Clear();
				SerializingSegments.serialSegments = null;
				removeAllSegmentControl();
				SerializeListView.Children.Clear();
				originTbl = null;
				originMapping = null;
				SerializingSegments = null;
				IsSettingDataFromSerialization = false;
			}
			else
			{
				// Opening order matters: the direction is pushed into the model and the original
				// table is snapshotted before handlers are attached and segment controls are built
				// from the model.
				IsSettingDataFromSerialization = true;
				SerializingSegments.Direction = Direction;
				originTbl = CloneTable(SerializingSegments.dataTable);

				AddEventHandler();

				characterSelector.SerializationControlisEnabled = true;

				GenerateSegmentcontrolList();

				// The working table is replaced with a copy of the model's serialized table unless
				// it already is that table.
				if (SerializingSegments.serializedTable != null)
				{
					if (CurrentDataTable == null || !CurrentDataTable.Equals(SerializingSegments.serializedTable))
					{
						CurrentDataTable = CloneTable(SerializingSegments.serializedTable);
					}
				}

				SetScrollViewSize(srollView_MinWidth);
				IsSerializationApplied = false;
				// Zero deltas only re-clamp the panel into the window.
				setLocation(0, 0);
			}
		}

		#endregion //c;tor

		#region Event Handler Methods
		/// <summary>
		/// Closing with the window button discards edits exactly like Cancel.
		/// </summary>
		private void WindowGlassButton_Click(object sender, RoutedEventArgs e)
		{
			CurrentDataTable = originTbl;
			closeSerialization(false);
		}


		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			CurrentDataTable = originTbl;
			closeSerialization(false);
		}

		private void btnApply_Click(object sender, RoutedEventArgs e)
		{
			// With no variable segments and an unchanged column count, Apply behaves like Cancel
			// and restores the original table.
			if (SerializingSegments.VariableSegments.Count() == 0 && SerializingSegments.serializedTable.Columns.Count == CurrentDataTable.Columns.Count)
			{
				CurrentDataTable = originTbl;
				closeSerialization(false);
				return;
			}

			// Text items become field items in the model before the serialized table is copied out
			// and the mapping is rebuilt on close.
			SerializingSegments.RemoveTextItem_AddFieldItem();
			CurrentDataTable = CloneTable(SerializingSegments.serializedTable);
			IsSerializationApplied = true;
			closeSerialization(true);
		}

		
		private void AddSegmentFromTextBlockOnClick(object sender, RoutedEventArgs args)
		{
			// Only clicks raised by a SegmentTextBlock carry a character index; clicks from other
			// sources are ignored.
			if (args.OriginalSource is DataSerializationControls.SegmentTextBlock)
			{
				DataSerializationControls.SegmentTextBlock origin = args.OriginalSource as DataSerializationControls.SegmentTextBlock;
				SerializingSegments.AddSegment(origin.CharacterIndex);
			}
		}

		private void OnSegmentChanging(Object sender, SegmentChangingEventArgs e)
		{
			if (e.OriginalSource is SerializingCharacterSelector == false) return;
			// The model may change the requested index shift, and the returned value is written
			// back into the event args for the selector to use.
			Double newIndexDiff = SerializingSegments.HandleSegmentChanging(e.SelectedSegment, e.NewIndexDiff);
			e.SetNewIndexDiffValue(newIndexDiff);
		}

		private void OnSegmentChanged(Object sender, SegmentChangedEventArgs e)
		{
			if (e.OriginalSource is SerializingCharacterSelector == false) return;

			SerializingSegments.HandleSegmentChanged(e.SelectedSegment, e.NewIndexDiff);

		}

		private void btnRemoveSegment_OnClick(object sender, RoutedEventArgs args)
		{
			if (args.OriginalSource is DataSerializationControls.SerializingCharacterOutline == false) return;
			DataSerializationControls.SerializingCharacterOutline outline = args.OriginalSource as DataSerializationControls.SerializingCharacterOutline;
			// The segment bound to the outline whose remove button was clicked is removed from the
			// model.
			SerializationSegment s = outline.segment;

			SerializingSegments.removeSegment(s);
		}

		private void control_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Clicking a segment control selects its segment in the character selector and
			// highlights it in the model.
			SegmentControl control = sender as SegmentControl;
			SerializationSegment segment = control.DataContext as SerializationSegment;
			characterSelector.SetSelection(segment, true);
			SerializingSegments.HighlightSelection(segment);
		}

		private void control_MouseEnter(object sender, MouseEventArgs e)
		{
			SegmentControl control = sender as SegmentControl;
			// The reorder grip appears only when segments are serialized sequentially.
			Boolean isReorder = SerializingSegments.SerializationType == ESerializationType.Sequential ? true : false;
			control.SetVisibilityOnGrip(isReorder);

			SerializationSegment segment = control.DataContext as SerializationSegment;
			characterSelector.SetSelection(segment, true);
			SerializingSegments.HighlightSelection(segment);
		}

		private void control_MouseLeave(object sender, MouseEventArgs e)
		{
			SegmentControl control = sender as SegmentControl;
			control.SetVisibilityOnGrip(false);
			SerializationSegment segment = control.DataContext as SerializationSegment;
			// Leaving clears the selector's selection but does not touch the model's highlight.
			characterSelector.SetSelection(segment, false);
		}

		private void Handler_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Starts dragging a segment control by its grip. The new left must stay strictly
			// between 0 and (count - 1) slot widths; with three controls of 58, that range is 0 to
			// 116. It also must not pass the viewer width minus half a slot. Each time the control
			// has moved more than half a slot (29) from the last swap point,
			// ReorderSegmentinNeighbor swaps it with the neighbour it now overlaps.
			SegmentControl control = VisualTreeHelpers.FindVisualParent<SegmentControl>(sender as DependencyObject);
			Double newStartleft = Canvas.GetLeft(control);
			Double maxRight = SerializeListView.Children.Count * segmentcontrolWidth;
			Double direction = 0;
			
			control.SegDraggingthumb.DragDelta += (o, args) =>
			{
				Double preStartleft = Canvas.GetLeft(control);
				Double headLeft = preStartleft + args.HorizontalChange;
				if (headLeft <= 0 || headLeft >= maxRight - segmentcontrolWidth)
				{
					return;
				}

				direction = args.HorizontalChange;

				if (headLeft <= segmentViewerWidth - segmentcontrolWidth / 2 && headLeft >= 0)
				{
					control.CanvasLeft = headLeft;
					Canvas.SetLeft(control, headLeft);

					//swap segment bewtween neighbors when drag it as far as half of the segmentcontrolWidth compare with last startLeft.
					if (Math.Abs(headLeft - newStartleft) > segmentcontrolWidth / 2)
					{
						ReorderSegmentinNeighbor(control, direction, headLeft);
						newStartleft = preStartleft;
					}
				}
			};

			// When the drag ends, the controls are rebuilt from the model's new order, the
			// serialization is reapplied and the selector's text blocks are refreshed. The dragged
			// control's z-order then drops back to its serialize order.
			control.SegDraggingthumb.DragCompleted += (o, args) =>
			{
				ReorderSegmentControl();
				SerializingSegments.ApplySerialization();
				characterSelector.AddTextBlock();
				SerializationSegment segment = control.DataContext as SerializationSegment;
				Panel.SetZIndex(control, segment.SerializeOrder);
			};
			// Raising the z-order above every sibling keeps the dragged control drawn on top, and
			// re-raising the mouse-down on the thumb starts the drag at once.
			Panel.SetZIndex(control, SerializeListView.Children.Count + 1);
			control.SegDraggingthumb.RaiseEvent(e);
		}

		/// <summary>
		/// Reorder segmentlist by swap the current segement with its left neighbor.
		/// </summary>
		/// <param name="sender"> The current mouseclicked button </param>
		/// <param name="e"> RoutedEventArgs</param>
		private void btnL_Click(object sender, RoutedEventArgs e)
		{
			SegmentControl control = VisualTreeHelpers.FindVisualParent<SegmentControl>(sender as DependencyObject);
			Double curStartleft = Canvas.GetLeft(control);
			// Moves the control one slot left, never below 0. The new left equals the left
			// neighbour's left edge, so ReorderSegmentinNeighbor swaps with that neighbour before
			// the controls are rebuilt and the serialization reapplied.
			Double preStartleft = Math.Max(0, curStartleft - segmentcontrolWidth);
			Canvas.SetLeft(control, preStartleft);
			ReorderSegmentinNeighbor(control, -1, preStartleft);
			ReorderSegmentControl();
			SerializingSegments.ApplySerialization();
		}

		private void btnR_Click(object sender, RoutedEventArgs e)
		{
			SegmentControl control = VisualTreeHelpers.FindVisualParent<SegmentControl>(sender as DependencyObject);
			Double curStartleft = Canvas.GetLeft(control);
			// The right limit is the last slot, (count - 1) slot widths; with four controls that
			// is 174. The moved control's right edge then equals the right neighbour's right edge,
			// which lies inside the swap range.
			Double maxWidth = Math.Max(0, SerializeListView.Children.Count - 1) * segmentcontrolWidth;
			Double nextStartleft = Math.Min(maxWidth, curStartleft + segmentcontrolWidth);
			Canvas.SetLeft(control, nextStartleft);
			ReorderSegmentinNeighbor(control, 1, nextStartleft);
			ReorderSegmentControl();
			SerializingSegments.ApplySerialization();
		}

		private void control_Loaded(object sender, RoutedEventArgs e)
		{
			// A control's measured size replaces the slot size only when the width is NaN and at
			// least one variable segment exists.
			if(Double.IsNaN(segmentcontrolWidth)){
				if(SerializingSegments.serialSegments.Where(s => s.SegmentType == ESegmentType.Variable).Count() > 0)
				{
					SegmentControl control = sender as SegmentControl;
					segmentcontrolWidth = control.ActualWidth;
					segmentcontrolHeight = control.ActualHeight;
				}
			}
		}
        private void DirectionExpander_IsChanged(object sender, RoutedEventArgs e)
        {
            // Toggling the direction expander sets the scroll area to the larger of its minimum
            // width and the current segment canvas width.
            SetScrollViewSize(Math.Max(srollView_MinWidth, segmentViewerWidth));
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The border is hidden while the content is wider than the scroll area, and shown when
            // everything fits.
            if (e.ExtentWidth > scroll_serialization.Width)
            {
                BDscrolViewer.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                BDscrolViewer.Visibility = System.Windows.Visibility.Visible;
            }
        }

		#endregion //Event Handler Methods

		#region Private Helper Methods
		private void GenerateSegmentcontrolList()
		{
			// Builds one SegmentControl per variable segment in ascending serialize order, each
			// bound to its segment and named and tab-ordered by that order, then positions them.
			// The sequential option stays disabled unless there is more than one variable segment.
			// The character selector is top-aligned when any segment has a RowOrder above 0, and
			// centred otherwise.
			cbSequential.IsEnabled = false;
			if (SerializingSegments != null && SerializingSegments.serialSegments.Count > 0)
			{
				List<SerializationSegment> vList = SerializingSegments.VariableSegments.OrderBy(s => s.SerializeOrder).ToList();

				foreach (SerializationSegment s in vList)
				{
					SegmentControl segmentcontrol = new SegmentControl();
					segmentcontrol.Name = "segmentcontrol" + s.SerializeOrder.ToString();
					segmentcontrol.DataContext = s;
					this.addEventHandlertoSegmentControl(segmentcontrol);

					segmentcontrol.Margin = new Thickness(2);
					segmentcontrol.Width = this.segmentcontrolWidth;
					segmentcontrol.Height = this.segmentcontrolHeight;
					SerializeListView.Children.Add(segmentcontrol);
					segmentcontrol.TabIndex = s.SerializeOrder;
				}
				LocateSegmentControls();
				cbSequential.IsEnabled = vList.Count() > 1;
			
			}

			if (SerializingSegments.serialSegments.Count > 0 && SerializingSegments.serialSegments.Max(s => s.RowOrder) > 0)
			{
				characterSelector.VerticalAlignment = VerticalAlignment.Top;
			}
			else
			{
				characterSelector.VerticalAlignment = VerticalAlignment.Center;
			}
		}

		private void LocateSegmentControls(SerializationSegment segment = null)
		{
			// Places segment controls left to right, each at the sum of the preceding widths. The
			// canvas is then sized to the larger of 174 and slot width times count, and the scroll
			// area to the larger of 204 and canvas width plus 20. Four controls of 58 give a
			// canvas of 232 and a scroll width of 252; an empty canvas falls back to 204.
			if (Double.IsNaN(segmentcontrolWidth))
				return;
			
			Double Left = 0;

			for (int i = 0; i < SerializeListView.Children.Count; i++)
			{
				if (SerializeListView.Children[i] is SegmentControl)
				{
					SegmentControl segmentControl = SerializeListView.Children[i] as SegmentControl;
					setCanvasValues(ref segmentControl, Left);
					Left += segmentControl.Width;
				}
			}

			if (SerializeListView.Children.Count > 0)
			{
				segmentViewerWidth = Math.Max(this.segmentViewerMinWidth, this.segmentcontrolWidth * SerializeListView.Children.Count);
				SerializeListView.Width = segmentViewerWidth;
				SetScrollViewSize(Math.Max(srollView_MinWidth, segmentViewerWidth + 20));
			}
			else {
				SetScrollViewSize(srollView_MinWidth);
			}
		}

		private void ReorderSegmentinNeighbor(SegmentControl control, Double direction, Double newleft)
		{	
			// Finds the neighbour the moved control now overlaps, shifts it one width the other
			// way, and asks the model to give the moved segment that neighbour's serialize order.
			// Moving right, a neighbour qualifies when the new right edge lies in its right half.
			// A control moved to 35 has a right edge of 93, inside 87 to 116 for a neighbour at
			// 58, so that neighbour moves to 0.
			SerializationSegment seg = control.DataContext as SerializationSegment;
			if (direction > 0) // toRight
			{
				int index = SerializeListView.Children.IndexOf(control);
				Double newRight = newleft + segmentcontrolWidth;

				for (int i = 0; i < SerializeListView.Children.Count; i++)
				{
					if (i != index)
					{
						SegmentControl n = SerializeListView.Children[i] as SegmentControl;
						Double neighbor_left = Canvas.GetLeft(n);
						Double neighbor_right = neighbor_left + segmentcontrolWidth;
						if (newRight >= neighbor_left + segmentcontrolWidth/2 && newRight <= neighbor_right)
						{
							setCanvasValues(ref n, neighbor_left - n.Width);
							SerializationSegment seg_n = n.DataContext as SerializationSegment;
							SerializingSegments.ReorderSerializationOrder(seg, seg_n.SerializeOrder, direction);
						}
					}
				}
			}
			else
			{// toLeft
				// Moving left, a neighbour qualifies when the new left edge lies between its left
				// edge and half a slot past it. That neighbour then shifts right by its width.
				int index = SerializeListView.Children.IndexOf(control);
				for (int i = 0; i < SerializeListView.Children.Count; i++)
				{
					if (i != index)
					{
						SegmentControl n = SerializeListView.Children[i] as SegmentControl;
						Double neighbor_left = Canvas.GetLeft(n);
						if (newleft >= neighbor_left && newleft <= neighbor_left + segmentcontrolWidth/2)
						{
							setCanvasValues(ref n, neighbor_left + n.Width);
							SerializationSegment seg_n = n.DataContext as SerializationSegment;
							SerializingSegments.ReorderSerializationOrder(seg, seg_n.SerializeOrder, direction);
							
						}
					}
				}
			}
		}

		private void ReorderSegmentControl()
		{
			// Controls are discarded and rebuilt rather than moved, so the layout follows the
			// model's stored order.
			removeAllSegmentControl();
			GenerateSegmentcontrolList();
		}

		void setCanvasValues(ref SegmentControl control, Double xValue)
		{
			// Also pins the canvas height to one control's height. The left is stored both on the
			// control and as its attached Canvas.Left value.
			SerializeListView.Height = segmentcontrolHeight;
			control.CanvasLeft = xValue;
			control.SetValue(Canvas.LeftProperty, xValue);
		}

		private void AddEventHandler()
		{
			// The delegate built here equals the one built in RemoveEventHandler, since both wrap
			// the same method on the same instance, so removal detaches it.
			if (this.SerializingSegments != null)
			{
				this.SerializingSegments.PropertyChanged += new PropertyChangedEventHandler(SerializingSegments_PropertyChanged);
			}
		}

		private void RemoveEventHandler()
		{
			if (this.SerializingSegments != null)
			{
				this.SerializingSegments.PropertyChanged -= new PropertyChangedEventHandler(SerializingSegments_PropertyChanged);
			}
		}

		private void addEventHandlertoSegmentControl(SegmentControl control)
		{
			// Each handler attached here has a matching removal in
			// removeEventHandlertoSegmentControl, which removeAllSegmentControl calls before
			// discarding controls.
			control.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.control_MouseLeftButtonDown);
			control.MouseEnter += new System.Windows.Input.MouseEventHandler(this.control_MouseEnter);
			control.MouseLeave += new System.Windows.Input.MouseEventHandler(this.control_MouseLeave);
			control.btnR.Click += new RoutedEventHandler(btnR_Click);
			control.btnL.Click += new RoutedEventHandler(btnL_Click);
			control.Loaded += new RoutedEventHandler(control_Loaded);
			control.Handler.MouseLeftButtonDown += new MouseButtonEventHandler(Handler_MouseLeftButtonDown);
		}

		private void removeEventHandlertoSegmentControl(SegmentControl control)
		{
			control.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.control_MouseLeftButtonDown);
			control.MouseEnter -= new System.Windows.Input.MouseEventHandler(this.control_MouseEnter);
			control.MouseLeave -= new System.Windows.Input.MouseEventHandler(this.control_MouseLeave);
			control.btnR.Click -= btnR_Click;
			control.btnL.Click -= btnL_Click;
			control.Loaded -= control_Loaded;
			control.Handler.MouseLeftButtonDown -= Handler_MouseLeftButtonDown;
		}


		void SerializingSegments_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A new serialized table refreshes the working copy. Changes to the variable segments
			// or to the serialization type re-subscribe and rebuild every segment control.
			if (e.PropertyName == "serializedTable")
			{
				CurrentDataTable = CloneTable(SerializingSegments.serializedTable);
			}
			else if (e.PropertyName == "VariableSegments" || e.PropertyName == "SerializationType")
			{
				RemoveEventHandler();
				AddEventHandler();
				removeAllSegmentControl();
                GenerateSegmentcontrolList();
			}
		}

		private System.Data.DataTable CloneTable(System.Data.DataTable dataTable)
		{
			// Copies the structure and rows with DataTable.Copy, then adds one blank row when the
			// copy has none, so the result always holds at least one row.
			var tbl = dataTable.Copy();
			if (tbl.Rows.Count <= 0)
			{
				var row = tbl.NewRow();
				tbl.Rows.Add(row);
			}
			return tbl;
		}

		private void removeAllSegmentControl()
		{
			// Detaching handlers before clearing stops discarded controls from still calling into
			// this control.
			foreach (var element in SerializeListView.Children)
			{
				if (element is SegmentControl)
				{
					this.removeEventHandlertoSegmentControl(element as SegmentControl);
				}
			}
			SerializeListView.Children.Clear();
		}

		private void closeSerialization(Boolean updateDataMapping)
		{
			// Closes the panel and reports a data mapping. When applying with at least one column,
			// the mapping is a single field item for the first column. It uses the default font
			// and label foreground colour unless the overflow edit box has its own text formatting
			// model. Applying with no columns passes a null mapping, and not applying passes a
			// clone of originMapping. The second argument to the mediator is true exactly when the
			// edit is not applied.
			IsOpen = false;
			SerializingSegments.PrepareToClose();

			DataMappingList mapping = null;
			
			if (updateDataMapping == true)
			{
                if (SerializingSegments.dataTable.Columns.Count > 0)
				{
					mapping = new DataMappingList();

					TextStyle TextSt = new TextStyle(LabelEditFrameMediator.Instance.DefaultTextFormattingModel.textStyle.FontInfo, LabelEditFrameMediator.Instance.LabelEditFrame.LabelColors.ForegroundColor);
					if (SerializingSegments.serializingOverflowMapEditBox != null && SerializingSegments.serializingOverflowMapEditBox.textFormattingModel != null)
					{
						TextSt = SerializingSegments.serializingOverflowMapEditBox.textFormattingModel.textStyle;
					}
					DataMappingFieldItem item = new DataMappingFieldItem(SerializingSegments.dataTable.Columns[0].ColumnName, TextSt);
					mapping.Add(item);
                }
			}
			else
			{
				mapping = this.originMapping.Clone() as DataMappingList; 
			}
			LabelEditFrameMediator.Instance.CloseSerializationData(SerializingSegments.objectName, !updateDataMapping, mapping);
		}

		private void SetScrollViewSize(Double width)
		{
			scroll_serialization.Width = width;
		}

		#endregion

		#region escCommand
		private DelegateCommand _escCommand;

		public ICommand escCommand
		{
			get
			{
				if (_escCommand == null)
				{
					_escCommand = new DelegateCommand(escCommandExecute);
				}
				return _escCommand;
			}
		}

		private void escCommandExecute()
		{
			// Escape restores the original table and closes without updating the mapping.
			CurrentDataTable = originTbl;
			closeSerialization(false);
		}
		#endregion
	}
}
