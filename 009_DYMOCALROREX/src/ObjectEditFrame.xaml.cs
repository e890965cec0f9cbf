/*
 * Turns a control into a movable, resizable frame placed on a Canvas by Canvas.Left and
 * Canvas.Top: thumbs taken from the control template either shift the frame or drag one or two of
 * its edges. Drag handlers keep the frame inside the Constraints rectangle and at or above
 * MinWidth/MinHeight, then raise bubbling routed events giving the offset or edge changes that
 * were actually applied. The IsSelected and IsActive flags drive ShowEditFrameBorders, which swaps
 * thumb templates, cursors, tooltips and resizer visibility, and they also gate dragging. Each
 * thumb's cursor is saved on deselection and restored on reselection, so the frame shows the
 * control's own cursor while unselected. A newly selected frame's content thumb also ignores small
 * drags until the mouse has been held for a second.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;

namespace DYMO.CALROREX
{
    public partial class ObjectEditFrame : System.Windows.Controls.UserControl
    {
        #region Constructor, data members    
        /// <summary>
        /// Cursors are set before the template is applied, so the corner cursors picked for the
        /// flow direction are the values that SetupThumbControls pushes onto the thumbs.
        /// LightupEditFrame(false) leaves the frame at half opacity, because the frame starts out
        /// selected.
        /// </summary>
        public ObjectEditFrame(System.Windows.FlowDirection flowDireciton)
        {
            InitializeComponent();

            // Save cursors
            InitCursors(flowDireciton);

            // Lighup editframe
            LightupEditFrame(false);
        }

        // Cursors data members
        private System.Windows.Input.Cursor _crTopMover = System.Windows.Input.Cursors.SizeAll;
        private System.Windows.Input.Cursor _crBottomMover = System.Windows.Input.Cursors.SizeAll;
        private System.Windows.Input.Cursor _crLeftMover = System.Windows.Input.Cursors.SizeAll;
        private System.Windows.Input.Cursor _crRightMover = System.Windows.Input.Cursors.SizeAll;
        private System.Windows.Input.Cursor _crContentMover = System.Windows.Input.Cursors.SizeAll;
        private System.Windows.Input.Cursor _crTopResizer = System.Windows.Input.Cursors.SizeNS;
        private System.Windows.Input.Cursor _crBottomResizer = System.Windows.Input.Cursors.SizeNS;
        private System.Windows.Input.Cursor _crLeftResizer = System.Windows.Input.Cursors.SizeWE;
        private System.Windows.Input.Cursor _crRightResizer = System.Windows.Input.Cursors.SizeWE;
        /// <summary>
        /// These four corner defaults are replaced by InitCursors, which swaps the two diagonals
        /// for right-to-left layouts.
        /// </summary>
        private System.Windows.Input.Cursor _crTopLeftResizer = System.Windows.Input.Cursors.SizeNWSE;
        private System.Windows.Input.Cursor _crTopRightResizer = System.Windows.Input.Cursors.SizeNESW;
        private System.Windows.Input.Cursor _crBottomLeftResizer = System.Windows.Input.Cursors.SizeNESW;
        private System.Windows.Input.Cursor _crBottomRightResizer = System.Windows.Input.Cursors.SizeNWSE;

        /// <summary>
        /// Started on each mouse-down on the content thumb; MoverDragDelta reads its elapsed time
        /// to decide whether a just-selected frame may move yet.
        /// </summary>
        private Stopwatch _contentMoverMouseDownStopWatch = new Stopwatch(); // For new logic, press and hold over a second to move

        // Data members for various properties
        private bool _showContentMover = true;
        /// <summary>
        /// The default rectangle has its origin at (0,0) and infinite size, so only the left and
        /// top bounds limit movement until a caller sets Constraints.
        /// </summary>
        private Rect _constraints = new Rect(0, 0, Double.PositiveInfinity, Double.PositiveInfinity);
        /// <summary>
        /// The opacity to show while selected, either 1.0 or 0.5; deselection sets Opacity to 0 but
        /// keeps this value for the next selection.
        /// </summary>
        private double _lastOpacity = 1.0;
        /// <summary>
        /// Absolute drag distance, summed per axis, that the content thumb has collected while its
        /// move is held back; compared against 12 in MoverDragDelta.
        /// </summary>
        private double _cumulativeHorzChange = 0;
        private double _cumulativeVertChange = 0;
        /// <summary>
        /// Starts true, so a new frame counts as selected but not active, and its resizers start
        /// out collapsed.
        /// </summary>
        protected bool _isSelected = true;
        /// <summary>
        /// Shown on the edge movers only when the frame is selected but not active; the setter
        /// trims the value.
        /// </summary>
        private string _inactiveFrameEdgeToolTip = String.Empty;

        // Thumb controls from the template
        private System.Windows.Controls.Primitives.Thumb _topMover;
        private System.Windows.Controls.Primitives.Thumb _bottomMover;
        private System.Windows.Controls.Primitives.Thumb _leftMover;
        private System.Windows.Controls.Primitives.Thumb _rightMover;
        /// <summary>
        /// The content thumb is the only thumb with the press-and-hold delay and the only one whose
        /// margin ShowEditFrameBorders changes.
        /// </summary>
        private System.Windows.Controls.Primitives.Thumb _contentMover;
        private System.Windows.Controls.Primitives.Thumb _topResizer;
        private System.Windows.Controls.Primitives.Thumb _bottomResizer;
        private System.Windows.Controls.Primitives.Thumb _leftResizer;
        private System.Windows.Controls.Primitives.Thumb _rightResizer;
        private System.Windows.Controls.Primitives.Thumb _topLeftResizer;
        private System.Windows.Controls.Primitives.Thumb _topRightResizer;
        private System.Windows.Controls.Primitives.Thumb _bottomLeftResizer;
        private System.Windows.Controls.Primitives.Thumb _bottomRightResizer;
        #endregion

        #region _MoverDragDelta
        // Edit frame move event handler
        private void MoverDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Frames that are not both selected and active ignore drags completely, so nothing
            // moves and no event is raised.
            if (!this._isSelected || !this._isActive)
                return;

            // Added new logic, to move the object, you must hold it down for more than a second.
            // Bypass this logic if the moved ended up on a paddle
            if (sender == _contentMover)
            {
                // Absolute values are summed, so shaking back and forth still uses up the 12-unit
                // allowance even if the net motion is zero.
                this._cumulativeHorzChange += Math.Abs(e.HorizontalChange);
                this._cumulativeVertChange += Math.Abs(e.VerticalChange);

                // The move is held back only for a frame that has just become selected, while
                // under 1000 ms have passed since mouse-down and both sums are under 12. For
                // example, horizontal deltas of 3, 4 and 6 reach 13, and the third delta moves the
                // frame. Deltas dropped while the move was held back are never applied.
                if (this._wasSelectedTransitioned && this._contentMoverMouseDownStopWatch.ElapsedMilliseconds < 1000
                    && this._cumulativeHorzChange < 12 && this._cumulativeVertChange < 12)
                    return;

                // Once the gate is passed, the flag is cleared and the sums are reset, so the rest
                // of this drag and any later drags move at once until the next selection change.
                this._contentMoverMouseDownStopWatch.Stop();
                this._cumulativeHorzChange = 0;
                this._cumulativeVertChange = 0;
                this._wasSelectedTransitioned = false;
            }

            // An unset Canvas.Left or Canvas.Top reads as NaN, and it is treated here as 0 so the
            // arithmetic below stays finite.
            double dLeft = Canvas.GetLeft(this);
            double dTop = Canvas.GetTop(this);

            if (Double.IsNaN(dLeft))
                dLeft = 0;
            if (Double.IsNaN(dTop))
                dTop = 0;

            // The frame keeps its size while moving, so the proposed right and bottom edges are
            // simply the new origin plus the current actual size.
            double newLeft = dLeft + e.HorizontalChange;
            double newTop = dTop + e.VerticalChange;
            double newRight = newLeft + this.ActualWidth;
            double newBottom = newTop + this.ActualHeight;

            // The first step pulls the frame back by however far it would pass the right or bottom
            // bound. Example: constraints (0,0,200,100), width 50 at left 140, drag +30 gives
            // newLeft 170 and newRight 220, so 20 is taken off and newLeft becomes 150. With the
            // default infinite width the overshoot is negative infinity, Math.Max gives 0, and
            // nothing changes.
            if (!Double.IsNaN(Constraints.Width))
                newLeft -= Math.Max(0, newRight - Constraints.Right);
            if (!Double.IsNaN(Constraints.Height))
                newTop -= Math.Max(0, newBottom - Constraints.Bottom);
            // The left and top bounds are applied last, so if the frame is larger than the
            // constraints it stays aligned to the left or top bound.
            if (!Double.IsNaN(Constraints.Left))
                newLeft = Math.Max(Constraints.Left, newLeft);
            if (!Double.IsNaN(Constraints.Top))
                newTop = Math.Max(Constraints.Top, newTop);

            Canvas.SetLeft(this, newLeft);
            Canvas.SetTop(this, newTop);

            // The event carries the offset actually applied after clamping (10 in the example
            // above), which can differ from the raw drag delta.
            this.RaiseEvent(new EditFrameMovedEventArgs(ObjectEditFrame.EditFrameMovedEvent, this,
                newLeft - dLeft, newTop - dTop));
        }

        #endregion

        #region _ResizerDragDelta
        // Edit frame resize event handler
        private void ResizerDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Same gate as moving: only a frame that is both selected and active can be resized.
            if (!this._isSelected || !this._isActive)
                return;

            // Position and minimum size fall back to 0 when they read as NaN, so that the clamping
            // arithmetic below stays finite.
            double dLeft = Canvas.GetLeft(this);
            double dTop = Canvas.GetTop(this);

            if (Double.IsNaN(dLeft))
                dLeft = 0;
            if (Double.IsNaN(dTop))
                dTop = 0;

            double fMinWidth = this.MinWidth;
            double fMinHeight = this.MinHeight;

            if (Double.IsNaN(fMinWidth))
                fMinWidth = 0;
            if (Double.IsNaN(fMinHeight))
                fMinHeight = 0;

            // dx and dy record how far the top-left corner moved, while dcx2 and dcy2 record the
            // change in width and height. A corner thumb matches two of the four branches below
            // and fills both axes.
            double dx = 0.0, dy = 0.0, dcx2 = 0.0, dcy2 = 0.0;
            // Dragging the left edge moves Canvas.Left and changes Width by the opposite amount,
            // so the right edge stays where it is.
            if ((sender == this._leftResizer) || (sender == this._leftMover) || (sender == this._topLeftResizer) ||
                (sender == this._bottomLeftResizer))
            {
                // Only an infinite left bound is skipped. The default left bound is 0, so the left
                // edge cannot go below 0 unless Constraints is changed.
                double newLeft = dLeft + e.HorizontalChange;
                if (!Double.IsInfinity(Constraints.Left))
                    newLeft = Math.Max(Constraints.Left, newLeft);

                double deltaX = newLeft - dLeft;
                double newWidth = this.ActualWidth - deltaX;
                // When the frame would become narrower than MinWidth, the shift is cut back.
                // Example: left 100, width 80, MinWidth 20, drag +70 gives deltaX 70 and newWidth
                // 10; deltaX becomes 70 + (10 − 20) = 60, width becomes 20, and the right edge
                // stays at 180.
                if (newWidth < fMinWidth)
                {
                    deltaX += newWidth - fMinWidth;
                    newWidth = fMinWidth;
                }

                // A zero shift, for example when the frame is already pinned at the bound, changes
                // nothing, so neither position nor Width is written.
                if (deltaX != 0)
                {
                    Canvas.SetLeft(this, dLeft + deltaX);
                    this.Width = newWidth;

                    dx = deltaX;
                    dcx2 = -deltaX;
                }
            }

            // The top edge works like the left edge, moving Canvas.Top and giving the change to
            // Height with the opposite sign.
            if ((sender == this._topResizer) || (sender == this._topMover) || (sender == this._topLeftResizer) ||
                (sender == this._topRightResizer))
            {
                double newTop = dTop + e.VerticalChange;
                if (!Double.IsInfinity(Constraints.Top))
                    newTop = Math.Max(Constraints.Top, newTop);

                double deltaY = newTop - dTop;
                double newHeight = this.ActualHeight - deltaY;
                if (newHeight < fMinHeight)
                {
                    deltaY += newHeight - fMinHeight;
                    newHeight = fMinHeight;
                }

                if (deltaY != 0)
                {
                    Canvas.SetTop(this, dTop + deltaY);
                    this.Height = newHeight;

                    dy = deltaY;
                    dcy2 = -deltaY;
                }
            }

            // Dragging the right edge changes only Width. The origin does not move, so dx stays 0
            // for this branch.
            if ((sender == this._rightResizer) || (sender == this._rightMover) || (sender == this._topRightResizer) ||
                (sender == this._bottomRightResizer))
            {
                // The current right edge is computed from ActualWidth, and the drag is added to
                // it. This edge is clamped only when Constraints.Right is finite.
                double newRight = dLeft + this.ActualWidth + e.HorizontalChange;
                if (!Double.IsInfinity(Constraints.Right))
                    newRight = Math.Min(Constraints.Right, newRight);

                double deltaX = newRight - (dLeft + this.ActualWidth);
                double newWidth = this.ActualWidth + deltaX;
                // The minimum-width correction has the opposite sign to the left-edge case.
                // Example: left 100, width 80, MinWidth 20, drag −70 gives deltaX −70 and newWidth
                // 10; deltaX becomes −70 − (10 − 20) = −60, and the width becomes 20.
                if (newWidth < fMinWidth)
                {
                    deltaX -= newWidth - fMinWidth;
                    newWidth = fMinWidth;
                }

                if (deltaX != 0)
                {
                    this.Width = newWidth;
                    dcx2 = deltaX;
                }
            }

            // The bottom edge works like the right edge and changes only Height.
            if ((sender == this._bottomResizer) || (sender == this._bottomMover) || (sender == this._bottomLeftResizer) ||
                (sender == this._bottomRightResizer))
            {
                double newBottom = dTop + this.ActualHeight + e.VerticalChange;
                if (!Double.IsInfinity(Constraints.Bottom))
                    newBottom = Math.Min(Constraints.Bottom, newBottom);

                double deltaY = newBottom - (dTop + this.ActualHeight);
                double newHeight = this.ActualHeight + deltaY;
                if (newHeight < fMinHeight)
                {
                    deltaY -= newHeight - fMinHeight;
                    newHeight = fMinHeight;
                }

                if (deltaY != 0)
                {
                    this.Height = newHeight;
                    dcy2 = deltaY;
                }
            }

            // The event is raised only when at least one edge really changed, so a drag that is
            // fully clamped produces no notification.
            if (dx != 0 || dy != 0 || dcx2 != 0 || dcy2 != 0)
                this.RaiseEvent(new EditFrameResizedEventArgs(ObjectEditFrame.EditFrameResizedEvent, this,
                        dx, dy, dcx2, dcy2));
        }

        #endregion

        #region Cursor helper methods

        // Initialize the cursors for right to left flow driection
        private void InitCursors(System.Windows.FlowDirection flowDirection)
        {
            // In right-to-left layout the corner thumbs appear mirrored, so each corner gets the
            // opposite diagonal cursor.
            if (flowDirection == System.Windows.FlowDirection.RightToLeft)
            {
                this._crTopLeftResizer = System.Windows.Input.Cursors.SizeNESW;
                this._crTopRightResizer = System.Windows.Input.Cursors.SizeNWSE;
                this._crBottomLeftResizer = System.Windows.Input.Cursors.SizeNWSE;
                this._crBottomRightResizer = System.Windows.Input.Cursors.SizeNESW;
            }
            else
            {
                this._crTopLeftResizer = System.Windows.Input.Cursors.SizeNWSE;
                this._crTopRightResizer = System.Windows.Input.Cursors.SizeNESW;
                this._crBottomLeftResizer = System.Windows.Input.Cursors.SizeNESW;
                this._crBottomRightResizer = System.Windows.Input.Cursors.SizeNWSE;
            }
        }

        // Save the cursors
        private void SaveAllCursors()
        {
            // Copies each existing thumb's current cursor into its _cr field. IsSelected calls
            // this just before deselecting, so that RestoreAllCursors can bring the same cursors
            // back later.
            if (this._topMover != null)
                this._crTopMover = this._topMover.Cursor;
            if (this._bottomMover != null)
                this._crBottomMover = this._bottomMover.Cursor;
            if (this._leftMover != null)
                this._crLeftMover = this._leftMover.Cursor;
            if (this._rightMover != null)
                this._crRightMover = this._rightMover.Cursor;
            if (this._contentMover != null)
                this._crContentMover = this._contentMover.Cursor;
            if (this._topResizer != null)
                this._crTopResizer = this._topResizer.Cursor;
            if (this._bottomResizer != null)
                this._crBottomResizer = this._bottomResizer.Cursor;
            if (this._leftResizer != null)
                this._crLeftResizer = this._leftResizer.Cursor;
            if (this._rightResizer != null)
                this._crRightResizer = this._rightResizer.Cursor;
            if (this._topLeftResizer != null)
                this._crTopLeftResizer = this._topLeftResizer.Cursor;
            if (this._topRightResizer != null)
                this._crTopRightResizer = this._topRightResizer.Cursor;
            if (this._bottomLeftResizer != null)
                this._crBottomLeftResizer = this._bottomLeftResizer.Cursor;
            if (this._bottomRightResizer != null)
                this._crBottomRightResizer = this._bottomRightResizer.Cursor;
        }

        // Restore the cursors
        private void RestoreAllCursors()
        {
            // Puts the saved cursor back on each existing thumb. Thumbs missing from the template
            // are skipped, which is why every line checks for null.
            if (this._topMover != null)
                this._topMover.Cursor = this._crTopMover;
            if (this._bottomMover != null)
                this._bottomMover.Cursor = this._crBottomMover;
            if (this._leftMover != null)
                this._leftMover.Cursor = this._crLeftMover;
            if (this._rightMover != null)
                this._rightMover.Cursor = this._crRightMover;
            if (this._contentMover != null)
                this._contentMover.Cursor = this._crContentMover;
            if (this._topResizer != null)
                this._topResizer.Cursor = this._crTopResizer;
            if (this._bottomResizer != null)
                this._bottomResizer.Cursor = this._crBottomResizer;
            if (this._leftResizer != null)
                this._leftResizer.Cursor = this._crLeftResizer;
            if (this._rightResizer != null)
                this._rightResizer.Cursor = this._crRightResizer;
            if (this._topLeftResizer != null)
                this._topLeftResizer.Cursor = this._crTopLeftResizer;
            if (this._topRightResizer != null)
                this._topRightResizer.Cursor = this._crTopRightResizer;
            if (this._bottomLeftResizer != null)
                this._bottomLeftResizer.Cursor = this._crBottomLeftResizer;
            if (this._bottomRightResizer != null)
                this._bottomRightResizer.Cursor = this._crBottomRightResizer;
        }

        // Set all cursors
        private void SetAllCursors(System.Windows.Input.Cursor cursor)
        {
            // Gives every existing thumb the same cursor. Deselection passes the control's own
            // cursor, so the frame's edges do not hint that they can be dragged.
            if (this._topMover != null)
                this._topMover.Cursor = cursor;
            if (this._bottomMover != null)
                this._bottomMover.Cursor = cursor;
            if (this._leftMover != null)
                this._leftMover.Cursor = cursor;
            if (this._rightMover != null)
                this._rightMover.Cursor = cursor;
            if (this._contentMover != null)
                this._contentMover.Cursor = cursor;
            if (this._topResizer != null)
                this._topResizer.Cursor = cursor;
            if (this._bottomResizer != null)
                this._bottomResizer.Cursor = cursor;
            if (this._leftResizer != null)
                this._leftResizer.Cursor = cursor;
            if (this._rightResizer != null)
                this._rightResizer.Cursor = cursor;
            if (this._topLeftResizer != null)
                this._topLeftResizer.Cursor = cursor;
            if (this._topRightResizer != null)
                this._topRightResizer.Cursor = cursor;
            if (this._bottomLeftResizer != null)
                this._bottomLeftResizer.Cursor = cursor;
            if (this._bottomRightResizer != null)
                this._bottomRightResizer.Cursor = cursor;
        }
        #endregion

        #region Setup thumb controls
        /// <summary>
        /// Runs after each template application on freshly found thumbs. It wires the edge and
        /// content thumbs to MoverDragDelta, and the side and corner resizers to ResizerDragDelta.
        /// </summary>
        private void SetupThumbControls()
        {
            // Assign delegates to thumb movement events
            if (this._topMover != null)
            {
                // The edge movers start with the move cursor, but RestoreAllCursors below
                // overwrites it with the saved _cr values.
                this._topMover.DragDelta += new DragDeltaEventHandler(MoverDragDelta);
                this._topMover.Cursor = System.Windows.Input.Cursors.SizeAll;
            }

            if (this._bottomMover != null)
            {
                this._bottomMover.DragDelta += new DragDeltaEventHandler(MoverDragDelta);
                this._bottomMover.Cursor = System.Windows.Input.Cursors.SizeAll;
            }

            if (this._leftMover != null)
            {
                this._leftMover.DragDelta += new DragDeltaEventHandler(MoverDragDelta);
                this._leftMover.Cursor = System.Windows.Input.Cursors.SizeAll;
            }

            if (this._rightMover != null)
            {
                this._rightMover.DragDelta += new DragDeltaEventHandler(MoverDragDelta);
                this._rightMover.Cursor = System.Windows.Input.Cursors.SizeAll;
            }

            if (this._contentMover != null)
            {
                // The content thumb also gets preview mouse handlers, which start and stop the
                // stopwatch used by the press-and-hold delay.
                this._contentMover.Visibility = Visibility.Visible;
                this._contentMover.PreviewMouseDown += new MouseButtonEventHandler(_contentMover_PreviewMouseDown);
                this._contentMover.PreviewMouseUp += new MouseButtonEventHandler(_contentMover_PreviewMouseUp);
                this._contentMover.DragDelta += new DragDeltaEventHandler(MoverDragDelta);
            }

            if (this._topResizer != null)
            {
                this._topResizer.Visibility = Visibility.Visible;
                this._topResizer.DragDelta += new DragDeltaEventHandler(ResizerDragDelta);
            }

            if (this._bottomResizer != null)
            {
                this._bottomResizer.Visibility = Visibility.Visible;
                this._bottomResizer.DragDelta += new DragDeltaEventHandler(ResizerDragDelta);
            }

            if (this._leftResizer != null)
            {
                this._leftResizer.Visibility = Visibility.Visible;
                this._leftResizer.DragDelta += new DragDeltaEventHandler(ResizerDragDelta);
            }

            if (this._rightResizer != null)
            {
                this._rightResizer.Visibility = Visibility.Visible;
                this._rightResizer.DragDelta += new DragDeltaEventHandler(ResizerDragDelta);
            }

            // The corner resizers keep whatever visibility the template gives them here;
            // ShowEditFrameBorders sets their visibility with the side resizers.
            if (this._topLeftResizer != null)
                this._topLeftResizer.DragDelta += new DragDeltaEventHandler(ResizerDragDelta);
            if (this._topRightResizer != null)
                this._topRightResizer.DragDelta += new DragDeltaEventHandler(ResizerDragDelta);
            if (this._bottomLeftResizer != null)
                this._bottomLeftResizer.DragDelta += new DragDeltaEventHandler(ResizerDragDelta);
            if (this._bottomRightResizer != null)
                this._bottomRightResizer.DragDelta += new DragDeltaEventHandler(ResizerDragDelta);

            // Restoring and then saving pushes the saved cursors onto the new thumbs and reads
            // them back, so the fields and the thumbs agree before any deselection saves again.
            RestoreAllCursors();
            SaveAllCursors();
            // A frame that is already unselected when its template loads shows the control's
            // cursor on every thumb, matching what the IsSelected setter does.
            if (!this.IsSelected)
                SetAllCursors(this.Cursor);
        }

        #endregion

        #region _header_PreviewMouse methods
        // New logic of having to hold down a mover for more than a second has been added to not move on just a normal click
        private void _contentMover_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Reset followed by Start measures from this press only, so time from earlier presses
            // never counts toward the one-second hold.
            this._contentMoverMouseDownStopWatch.Reset();
            this._contentMoverMouseDownStopWatch.Start();
        }
        private void _contentMover_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this._contentMoverMouseDownStopWatch.Stop();

            // Releasing the mouse ends the just-selected state, so the next press on the same
            // frame moves without waiting or needing the 12-unit drag.
            this._wasSelectedTransitioned = false; // If objects is first selected (transitions) then allow moving from the preveiwous mouse down
        }
        #endregion
        #region Overrides
        // Override method to set up the thumb controls' delegates and also to update the edit frame
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Get the controls
            _topMover = this.Template.FindName("PART_TopMover", this) as System.Windows.Controls.Primitives.Thumb;
            // Each part is looked up by name; a missing part or one that is not a Thumb gives
            // null, and the rest of the class checks for null before using any thumb.
            _bottomMover = this.Template.FindName("PART_BottomMover", this) as System.Windows.Controls.Primitives.Thumb;
            _leftMover = this.Template.FindName("PART_LeftMover", this) as System.Windows.Controls.Primitives.Thumb;
            _rightMover = this.Template.FindName("PART_RightMover", this) as System.Windows.Controls.Primitives.Thumb;
            _contentMover = this.Template.FindName("PART_ContentMover", this) as System.Windows.Controls.Primitives.Thumb;
            _topResizer = this.Template.FindName("PART_TopResizer", this) as System.Windows.Controls.Primitives.Thumb;
            _bottomResizer = this.Template.FindName("PART_BottomResizer", this) as System.Windows.Controls.Primitives.Thumb;
            _leftResizer = this.Template.FindName("PART_LeftResizer", this) as System.Windows.Controls.Primitives.Thumb;
            _rightResizer = this.Template.FindName("PART_RightResizer", this) as System.Windows.Controls.Primitives.Thumb;
            _topLeftResizer = this.Template.FindName("PART_TopLeftResizer", this) as System.Windows.Controls.Primitives.Thumb;
            _topRightResizer = this.Template.FindName("PART_TopRightResizer", this) as System.Windows.Controls.Primitives.Thumb;
            _bottomLeftResizer = this.Template.FindName("PART_BottomLeftResizer", this) as System.Windows.Controls.Primitives.Thumb;
            _bottomRightResizer = this.Template.FindName("PART_BottomRightResizer", this) as System.Windows.Controls.Primitives.Thumb;

            // Thumbs are wired before the borders are styled, because ShowEditFrameBorders sets
            // cursors and templates on these same thumb references.
            SetupThumbControls();

            // The new template is brought into line with the current selection and activity state
            // straight away.
            ShowEditFrameBorders(this._isSelected, this._isActive);
        }

        #endregion
        #region Public methods

        // Show content mover accordingly
        public bool ShowContentMover
        {
            // Returns the stored flag, which starts as true.
            get { return _showContentMover; }
        }

        // Constraints: coordinates area into which the edit frame's parent can't exit
        public Rect Constraints
        {
            // The rectangle is used as stored, with no check, so a Rect with infinite bounds lifts
            // clamping on those sides.
            get { return _constraints; }
            set { _constraints = value; }
        }

        #endregion

        #region Show edit frame borders
        /// <summary>
        /// Maps the two flags to three resizer states. Selected and active makes them Visible;
        /// selected but inactive makes them Collapsed; unselected makes them Hidden. Hidden still
        /// takes up layout space, but Collapsed does not.
        /// </summary>
        protected void ShowEditFrameBorders(bool isSelected, bool isActive)
        {
            System.Windows.Visibility visibility, contentMoverVisibility;

            if (isSelected == true)
            {
                if (isActive == true)
                    contentMoverVisibility = visibility = Visibility.Visible;
                else
                    contentMoverVisibility = visibility = Visibility.Collapsed;
            }
            else
                contentMoverVisibility = visibility = Visibility.Hidden;

            // Get control tempaltes
            // Mover paddles and resizers
            if (_topMover != null)
            {
                ControlTemplate template = null;
                // Only the selected-and-active case gets the "1" template and the saved cursor. In
                // every other case the arrow cursor is used, and the tooltip is the control's own
                // unless the frame is selected but inactive, which gets InactiveFrameEdgeToolTip.
                if (isSelected == true && isActive == true)
                {
                    template = this.Resources["HorizontalMoverThumbTemplate1"] as ControlTemplate;
                    _topMover.Cursor = this._crTopMover;
                    _topMover.ToolTip = this.ToolTip;
                }
                else
                {
                    template = this.Resources["HorizontalMoverThumbTemplate2"] as ControlTemplate;
                    _topMover.Cursor = System.Windows.Input.Cursors.Arrow;
                    if (isSelected == false || isActive == true)
                        _topMover.ToolTip = this.ToolTip;
                    else
                        _topMover.ToolTip = InactiveFrameEdgeToolTip;
                }

                // If a template key is missing from Resources, the thumb keeps its current
                // template and only its cursor and tooltip change.
                if (template != null)
                    _topMover.Template = template;
            }
            if (_bottomMover != null)
            {
                ControlTemplate template = null;
                if (isSelected == true && isActive == true)
                {
                    template = this.Resources["HorizontalMoverThumbTemplate1"] as ControlTemplate;
                    _bottomMover.Cursor = this._crBottomMover;
                    _bottomMover.ToolTip = this.ToolTip;
                }
                else
                {
                    template = this.Resources["HorizontalMoverThumbTemplate2"] as ControlTemplate;
                    _bottomMover.Cursor = System.Windows.Input.Cursors.Arrow;
                    if (isSelected == false || isActive == true)
                        _bottomMover.ToolTip = this.ToolTip;
                    else
                        _bottomMover.ToolTip = InactiveFrameEdgeToolTip;
                }

                if (template != null)
                    _bottomMover.Template = template;
            }

            if (_leftMover != null)
            {
                ControlTemplate template = null;
                if (isSelected == true && isActive == true)
                {
                    template = this.Resources["VerticalMoverThumbTemplate1"] as ControlTemplate;
                    _leftMover.Cursor = this._crLeftMover;
                    _leftMover.ToolTip = this.ToolTip;
                }
                else
                {
                    template = this.Resources["VerticalMoverThumbTemplate2"] as ControlTemplate;
                    _leftMover.Cursor = System.Windows.Input.Cursors.Arrow;
                    if (isSelected == false || isActive == true)
                        _leftMover.ToolTip = this.ToolTip;
                    else
                        _leftMover.ToolTip = InactiveFrameEdgeToolTip;
                }

                if (template != null)
                    _leftMover.Template = template;
            }
            if (_rightMover != null)
            {
                ControlTemplate template = null;
                if (isSelected == true && isActive == true)
                {
                    template = this.Resources["VerticalMoverThumbTemplate1"] as ControlTemplate;
                    _rightMover.Cursor = this._crRightMover;
                    _rightMover.ToolTip = this.ToolTip;
                }
                else
                {
                    template = this.Resources["VerticalMoverThumbTemplate2"] as ControlTemplate;
                    _rightMover.Cursor = System.Windows.Input.Cursors.Arrow;
                    if (isSelected == false || isActive == true)
                        _rightMover.ToolTip = this.ToolTip;
                    else
                        _rightMover.ToolTip = InactiveFrameEdgeToolTip;
                }

                if (template != null)
                    _rightMover.Template = template;
            }

            // All eight side and corner resizers share the one visibility value worked out at the
            // top of the method.
            if (_topResizer != null)
                _topResizer.Visibility = visibility;
            if (_bottomResizer != null)
                _bottomResizer.Visibility = visibility;
            if (_leftResizer != null)
                _leftResizer.Visibility = visibility;
            if (_rightResizer != null)
                _rightResizer.Visibility = visibility;
            if (_topLeftResizer != null)
                _topLeftResizer.Visibility = visibility;
            if (_topRightResizer != null)
                _topRightResizer.Visibility = visibility;
            if (_bottomLeftResizer != null)
                _bottomLeftResizer.Visibility = visibility;
            if (_bottomRightResizer != null)
                _bottomRightResizer.Visibility = visibility;

            // Content mover
            if (_contentMover != null)
            {
                ControlTemplate template = null;
                // The content thumb switches templates and cursors like the edge movers, but its
                // tooltip is never changed.
                if (isSelected == true && isActive == true)
                {
                    template = this.Resources["ContentMoverThumbTemplate1"] as ControlTemplate;
                    _contentMover.Cursor = this._crContentMover;
                }
                else
                {
                    template = this.Resources["ContentMoverThumbTemplate2"] as ControlTemplate;
                    _contentMover.Cursor = System.Windows.Input.Cursors.Arrow;
                }

                if (template != null)
                    _contentMover.Template = template;

                // Outside the selected-and-active state, a frame thinner than 6 gets a −3 margin
                // on that axis, which widens the content thumb's area beyond the frame. A NaN
                // Width or Height fails the comparison and keeps a 0 margin.
                if (contentMoverVisibility == Visibility.Visible)
                {
                    _contentMover.Margin = new Thickness(0);
                }
                else
                {
                    int nMarginLeftRight = 0;
                    int nMarginTopBottom = 0;

                    if (Width < 6)
                        nMarginLeftRight = -3;
                    if (Height < 6)
                        nMarginTopBottom = -3;
                    _contentMover.Margin = new Thickness(nMarginLeftRight, nMarginTopBottom, nMarginLeftRight, nMarginTopBottom);
                }
            }
        }
        #endregion

        #region Properties

        // IsActive
        public bool IsActive
        {
            get { return this._isActive; }
            set
            {
                // Setting true also selects the frame, which restyles once through IsSelected, and
                // then restyles again here with the new active state.
                this._isActive = value;
                if (_isActive)
                    this.IsSelected = true; // if you are the active one - the object will be selected also
                ShowEditFrameBorders(this.IsSelected, this._isActive);
            }
        }
        private bool _isActive = false;
        private bool _wasSelectedTransitioned = false;

        // IsSelected
        public bool IsSelected
        {
            get { return this._isSelected; }
            set
            {
                // Any real change of selection marks the frame as just selected or just
                // deselected, and this arms the content thumb's move delay.
                this._wasSelectedTransitioned = (value != this._isSelected);

                // Cursors are saved only when going from selected to unselected, so setting false
                // twice does not save the control's own cursor as the thumbs' cursors.
                if (value == false && this._isSelected == true)
                    SaveAllCursors();

                this._isSelected = value;

                if (this._isSelected == true)
                {
                    // Reselection brings back the remembered lit or dimmed opacity and the cursors
                    // that were saved when the frame was deselected.
                    this.Opacity = _lastOpacity;

                    RestoreAllCursors();
                    ShowEditFrameBorders(this._isSelected, this.IsActive);
                }
                else
                {
                    // An unselected frame is fully transparent but still takes part in hit
                    // testing. Clearing IsActive here does not loop, because only setting IsActive
                    // to true touches IsSelected.
                    this.Opacity = 0;
                    SetAllCursors(this.Cursor);
                    IsActive = false;
                    ShowEditFrameBorders(this._isSelected, this.IsActive);
                }
            }
        }

        // Lightup frame
        public void LightupEditFrame(bool value)
        {
            // Hover or focus lights the frame fully, and leaving dims it to half; the level is
            // always remembered, even when it is not applied.
            if (value)
                this._lastOpacity = 1.0;
            else
                this._lastOpacity = 0.5;

            // Opacity is applied only while selected, so hovering over an unselected frame leaves
            // it invisible.
            if (this.IsSelected)
                this.Opacity = this._lastOpacity;
        }

        /// <summary>
        /// Mouse and keyboard focus both drive the same lit and dimmed levels, so whichever event
        /// arrives last decides the opacity.
        /// </summary>
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            LightupEditFrame(true);
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            LightupEditFrame(false);
            base.OnMouseLeave(e);
        }

        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            LightupEditFrame(true);
            base.OnGotKeyboardFocus(e);
        }

        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            LightupEditFrame(false);
            base.OnLostKeyboardFocus(e);
        }
        #endregion

        #region FrameThickness
        public double FrameThickness
        {
            get { return (double)GetValue(FrameThicknessProperty); }
            set { SetValue(FrameThicknessProperty, value); }
        }

        /// <summary>
        /// A dependency property with a default of 1.0, so template bindings can read it; nothing
        /// in this class reads it directly.
        /// </summary>
        protected static readonly DependencyProperty FrameThicknessProperty =
            DependencyProperty.Register("FrameThickness", typeof(double), typeof(ObjectEditFrame), new PropertyMetadata(1.0));
        #endregion

        #region EditFrameMoved Event
        /// <summary>
        /// The handlers are stored in the routed event system rather than in a delegate field, so
        /// ancestors such as the Canvas can also handle the bubbling event.
        /// </summary>
        public event EdtFrameMovedEventHandler EditFrameMoved
        {
            add { AddHandler(ObjectEditFrame.EditFrameMovedEvent, value); }
            remove { RemoveHandler(ObjectEditFrame.EditFrameMovedEvent, value); }
        }
        /// <summary>
        /// Registered to bubble, and raised only by MoverDragDelta with the offset applied after
        /// clamping.
        /// </summary>
        protected static readonly RoutedEvent EditFrameMovedEvent =
                    EventManager.RegisterRoutedEvent("EditFrameMoved", RoutingStrategy.Bubble,
                    typeof(EdtFrameMovedEventHandler), typeof(ObjectEditFrame));
        #endregion

        #region EditFrameResized Event
        public event EdtFrameResizedEventHandler EditFrameResized
        {
            add { AddHandler(ObjectEditFrame.EditFrameResizedEvent, value); }
            remove { RemoveHandler(ObjectEditFrame.EditFrameResizedEvent, value); }
        }
        /// <summary>
        /// Registered to bubble, and raised only by ResizerDragDelta when at least one of the four
        /// edge changes is non-zero.
        /// </summary>
        protected static readonly RoutedEvent EditFrameResizedEvent =
                    EventManager.RegisterRoutedEvent("EditFrameResized", RoutingStrategy.Bubble,
                    typeof(EdtFrameResizedEventHandler), typeof(ObjectEditFrame));
        #endregion

        // Property for inactive frame edge tooltop
        public string InactiveFrameEdgeToolTip
        {
            get { return this._inactiveFrameEdgeToolTip; }
            // The stored text is trimmed, so the inactive edge tooltip never carries leading or
            // trailing whitespace.
            set { this._inactiveFrameEdgeToolTip = value.Trim(); }
        }
    }


}
