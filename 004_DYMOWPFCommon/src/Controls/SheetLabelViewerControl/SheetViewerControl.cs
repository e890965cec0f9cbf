/*
 * Draws one sheet of label stickers, supplied by an ISheetVisual, as child visuals on a Canvas,
 * and lets the user pick a starting sticker by dragging a selector adorner. The Label, DataTable,
 * DataMapping and SheetInfo properties are passed to the shared SheetLabelMediator. Once all four
 * are set, a SheetVisualCollection is built, and it chooses the Sheet for the current SheetNumber
 * and DataRowIndex. Mouse events on the control and on the application's main window drive hover,
 * click and drag, and a drag near a viewport edge scrolls the parent ScrollViewer on a 200 ms
 * timer. The SettingFirstCellOnSVC flag keeps the control's own writes to StartCellOnSVC from
 * feeding back into the adorner.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    /// <summary>
    /// The control draws nothing itself in OnRender; it hosts the sheet's TaggedDrawingVisuals as
    /// children, so VisualChildrenCount and GetVisualChild are overridden to expose _visuals.
    /// </summary>
    public class SheetViewerControl : Canvas
    {
        #region Member variables
        /// <summary>
        /// Distance from a viewport edge, in the units DistanceToControlEdge returns, at or below
        /// which a dragged adorner starts auto-scrolling; a distance of 30 is inside the zone and
        /// 60 is not.
        /// </summary>
        private const double SCROLLZONE = 50;
        /// <summary>
        /// Guard that is set while the control itself writes StartCellOnSVC or moves the adorner,
        /// so the property callback does not move the adorner back.
        /// </summary>
        private bool SettingFirstCellOnSVC = false;
        private Window _mainWindow;
        private ScrollViewer _viewer;
        /// <summary>
        /// Width of the parent's vertical scroll bar, subtracted from the viewport when edge
        /// distances are computed; stays 0 if no such bar is found.
        /// </summary>
        private double _scrollBarWidth;
        private StickerInfo _adornedSticker;
        /// <summary>
        /// Last pointer position relative to the main window, recorded on every window mouse move
        /// and reused by each timer tick to re-place the adorner after scrolling.
        /// </summary>
        private Point _lastMousePosition;
        /// <summary>
        /// Drives auto-scroll; its IsEnabled state is the only record of whether auto-scrolling is
        /// on.
        /// </summary>
        private DispatcherTimer _scrollTimer = new DispatcherTimer();
        /// <summary>
        /// Children currently attached to the visual and logical trees; OnRender clears and refills
        /// it from Sheet.
        /// </summary>
        private List<TaggedDrawingVisual> _visuals = new List<TaggedDrawingVisual>();
        #endregion

        #region Construction and destruction
        public SheetViewerControl()
        {
            AutoScrollDirection = EScrollDirection.None;
            // Window-level mouse handlers are attached in Loaded and detached in Unloaded, not
            // here in the constructor.
            Loaded += new RoutedEventHandler(SheetViewerControl_Loaded);
            Unloaded += new RoutedEventHandler(SheetViewerControl_Unloaded);
        }

        void SheetViewerControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the main-window handlers so the window stops calling into this control
            // after it leaves the tree.
            UnSubscribeToEvents();
        }

        void SheetViewerControl_Loaded(object sender, RoutedEventArgs e)
        {
            // OnSheetChanged checks this flag before it sets the visible rectangle and initializes
            // the adorner, because both need the loaded tree.
            ControlLoaded = true;
            // Without a ScrollViewer ancestor there is no visible rectangle to report and no
            // scroll offsets for the edge-distance code.
            ScrollViewer viewer = VisualTreeHelpers.FindVisualParent<ScrollViewer>(this);
            if (viewer != null)
            {
                ScrollOwner = viewer;
                viewer.ScrollChanged += sv_ScrollChanged;
                // Reports the part of the sheet now in view; Sheet returns true when that changes
                // what it draws, which then triggers a redraw.
                SetVisibleRectangle(viewer);
            }

            // Handlers are attached only if the control is Visible when it loads.
            SubscribeToEvents();

            // A fresh adorner is made on each load and starts at the origin until it is snapped to
            // a sticker.
            Adorner = new StickerSelectorAdorner(this);
            Adorner.PositionX = 0;
            Adorner.PositionY = 0;

            // The adorner is positioned only when an adorner layer exists above this control and a
            // sheet has been built.
            AdornerLayer aLayer = AdornerLayer.GetAdornerLayer(this);
            if (aLayer != null && Sheet != null && SheetVisualCollection != null)
            {
                // If no Sheet exists yet, OnSheetChanged runs InitializeAdorner later, once a
                // Sheet is set and ControlLoaded is true.
                InitializeAdorner();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set on the first Loaded; Unloaded does not clear it.
        /// </summary>
        private bool ControlLoaded { get; set; }

        /// <summary>
        /// Reads Application.Current.MainWindow on first use and caches it once it is non-null, so
        /// later reads return the cached window.
        /// </summary>
        private Window MainWindow
        {
            get
            {
                if (_mainWindow == null)
                {
                    _mainWindow = Application.Current.MainWindow;
                }

                return _mainWindow;
            }
        }

        /// <summary>
        /// Move and button-up are watched on the whole window so a drag that leaves the control
        /// still moves the adorner, still scrolls and still ends. The control's own press and move
        /// events handle clicks and hover.
        /// </summary>
        private void SubscribeToEvents()
        {
            if (Visibility == Visibility.Visible)
            {
                MainWindow.MouseMove += mainWindow_MouseMove;
                MainWindow.MouseLeftButtonUp += mainWindow_MouseLeftButtonUp;
                PreviewMouseLeftButtonDown += SheetViewerControl_PreviewMouseLeftButtonDown;
                MouseMove += SheetViewerControl_MouseMove;
                MainWindow.MouseLeave += MainWindow_MouseLeave;
            }
        }

        /// <summary>
        /// Removes only the main-window handlers; the handlers on the control itself stay attached.
        /// </summary>
        private void UnSubscribeToEvents()
        {
            MainWindow.MouseMove -= mainWindow_MouseMove;
            MainWindow.MouseLeftButtonUp -= mainWindow_MouseLeftButtonUp;
            MainWindow.MouseLeave -= MainWindow_MouseLeave;
        }

        private ScrollViewer ScrollOwner
        {
            get { return _viewer; }
            // Also caches the width of the template part PART_VerticalScrollBar; if the part is
            // not found, the previous width is kept.
            set
            {
                _viewer = value;
                var scrollBar = VisualTreeHelpers.FindVisualChild<ScrollBar>(_viewer, "PART_VerticalScrollBar");
                if (scrollBar != null)
                {
                    _scrollBarWidth = scrollBar.Width;
                }
            }
        }

        /// <summary>
        /// Built by UpdateSheetVisualCollection and set to null when SheetInfo is replaced, so the
        /// next build uses the new SheetInfo.
        /// </summary>
        private SheetVisualCollection SheetVisualCollection { get; set; }

        /// <summary>
        /// Builds the collection only when none exists and all four inputs are set, so the four
        /// property changes can arrive in any order and the build happens when the last one lands.
        /// It then shows the sheet that holds DataRowIndex and publishes the sheet count.
        /// </summary>
        private void UpdateSheetVisualCollection()
        {
            if (SheetVisualCollection == null && SheetInfo != null && DataTable != null && Label != null &&
                DataMapping != null)
            {
                SheetVisualCollection = SheetVisualCollection.Factory(SheetInfo);
                // Setting Sheet triggers OnSheetChanged, which subscribes to the sheet. The
                // SheetNumber change below then runs OnSheetNumberChanged, which looks the sheet
                // up again through SheetForDisplay.
                Sheet = SheetVisualCollection.SheetForDisplay(SheetVisualCollection.SheetNumberForDataRowIndex(DataRowIndex));
                SheetNumber = SheetVisualCollection.SheetNumberForDataRowIndex(DataRowIndex);
                NumberOfSheets = SheetVisualCollection.NumberOfSheets;
            }
        }

        /// <summary>
        /// Moves the display to the sheet that holds the given row. Changing SheetNumber swaps
        /// Sheet synchronously through OnSheetNumberChanged, so the sticker lookup below searches
        /// the new sheet. The sticker is then scrolled into view, made active and reported as if it
        /// had been clicked.
        /// </summary>
        private void UpdateSheetForDataRowChanged(int dataRowIndex)
        {
            if (SheetVisualCollection == null)
            {
                return;
            }
            if (dataRowIndex < 0)
            {
                // A negative index such as -1 is treated as row 0.
                dataRowIndex = 0;
            }
            SheetNumber = SheetVisualCollection.SheetNumberForDataRowIndex(dataRowIndex);

            var sticker = Sheet.StickerForDataRowIndex(dataRowIndex);
            // A table with no rows has no sticker showing row 0.
            if (sticker == null)
            {
                return;
            }

            this.BringIntoView(sticker.Rect);
            Sheet.MakeStickerActive(sticker);
            // Passes the sticker's own location, whereas the mouse handlers pass an offset inside
            // the sticker. OnStickerClick may also commit a pending starting point.
            MouseOverStickerEventArgs args = new MouseOverStickerEventArgs(sticker, sticker.Location);
            OnStickerClick(args);
            InvalidateVisual();
        }

        void sv_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Keeps the sheet's visible rectangle in step with every scroll or viewport resize.
            SetVisibleRectangle(sender as ScrollViewer);
        }

        /// <summary>
        /// Converts the viewport into sheet coordinates by dividing by Magnification. For example,
        /// an 800x600 viewport at offset (400, 0) with Magnification 2 gives a rectangle at (200,
        /// 0) of size 400x300.
        /// </summary>
        private void SetVisibleRectangle(ScrollViewer sv)
        {
            if (sv != null)
            {
                var size = new Size(sv.ViewportWidth / Magnification, sv.ViewportHeight / Magnification);
                var point = new Point(sv.ContentHorizontalOffset / Magnification, sv.ContentVerticalOffset / Magnification);
                if (Sheet != null && Sheet.SetVisibleRectangle(new Rect(point, size)))
                {
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Used when Magnification or Sheet changes; it does nothing before a ScrollViewer has been
        /// found on load.
        /// </summary>
        private void SetVisibleRectangle()
        {
            ScrollViewer sv = ScrollOwner;
            if (sv != null)
            {
                SetVisibleRectangle(sv);
            }
        }

        /// <summary>
        /// Redraws and then re-reads the collection's sheet count so a bound NumberOfSheets stays
        /// current.
        /// </summary>
        protected void Invalidate(object o, EventArgs a)
        {
            InvalidateVisual();
            if (SheetVisualCollection != null)
            {
                NumberOfSheets = SheetVisualCollection.NumberOfSheets;
            }
        }

        /// <summary>
        /// On a data change the sheet first refreshes its sticker details, then the sheet count is
        /// re-read and the control is redrawn.
        /// </summary>
        protected void Invalidate(object o, SheetLabelMediatorChangeEventArgs a)
        {
            if (a.ChangeType == SheetLabelMediator.EChangeType.Data && Sheet != null) 
            {
                Sheet.SetStickerDetails();
            }
            if (SheetVisualCollection != null)
            {
                NumberOfSheets = SheetVisualCollection.NumberOfSheets;
            }
            InvalidateVisual();
        }
        #endregion

        #region Adorner
        /// <summary>
        /// Replaced on every Loaded; the mouse handlers read its AdornerMoving flag to tell a drag
        /// from a hover.
        /// </summary>
        private StickerSelectorAdorner Adorner { get; set; }

        /// <summary>
        /// The setter acts only when the sticker really changes. It then tells the collection that
        /// the sticker's BackgroundNumber minus one is the first index on the current sheet and
        /// re-reads the sheet count. For example, BackgroundNumber 3 makes index 2 first.
        /// </summary>
        private StickerInfo AdornedSticker
        {
            get { return _adornedSticker; }
            set
            {
                bool notEqual = false;

                if (value != null)
                {
                    if (!value.Equals(_adornedSticker))
                    {
                        notEqual = true;
                    }
                }
                else
                {
                    if (!_adornedSticker.Equals(value))
                    {
                        notEqual = true;
                    }
                }

                if (notEqual)
                {
                    _adornedSticker = value;
                    if (SheetVisualCollection != null)
                    {
                        SheetVisualCollection.FirstOnSheet(SheetNumber, _adornedSticker.BackgroundNumber - 1);
                        NumberOfSheets = SheetVisualCollection.NumberOfSheets;
                    }
                }
            }
        }

        /// <summary>
        /// Snaps the adorner onto the adorned sticker and stops any auto-scroll. Unless the guard
        /// is already set, it then publishes (SheetNumber, FirstOnSheetIndex) as StartCellOnSVC.
        /// The guard is raised around that write so OnFirstCellChanged returns early and does not
        /// move the adorner again.
        /// </summary>
        private void SnapAdornerToSticker()
        {
            if (AdornedSticker != null)
            {
                Adorner.SnapToLocation(AdornedSticker.Location);
            }
            if (IsAutoScrolling)
            {
                StopAutoScrolling();
            }
            // InitializeAdorner raises this guard before calling in, so snapping during
            // initialization does not publish StartCellOnSVC.
            if (SettingFirstCellOnSVC)
            {
                return;
            }

            SettingFirstCellOnSVC = true;
            StartCellOnSVC = new KeyValuePair<int, int>(SheetNumber, Sheet.FirstOnSheetIndex);
            SettingFirstCellOnSVC = false;
        }

        /// <summary>
        /// Adorns the sticker the collection records as first on the current sheet. If that sticker
        /// has no data row (negative DataRowNumber), it falls back to sticker 0. It then snaps the
        /// adorner without publishing StartCellOnSVC and moves the display to that sticker's row.
        /// </summary>
        private void InitializeAdorner()
        {
            AdornedSticker = Sheet.StickerAtIndex(SheetVisualCollection.FirstOnSheet(SheetNumber));
            if (AdornedSticker.DataRowNumber < 0)
            {
                AdornedSticker = Sheet.StickerAtIndex(0);
            }

            if (!SettingFirstCellOnSVC)
            {
                SettingFirstCellOnSVC = true;
                SnapAdornerToSticker();
                SettingFirstCellOnSVC = false;
            }
            // A fallback sticker with a negative row still works here because
            // UpdateSheetForDataRowChanged treats negative rows as 0.
            UpdateSheetForDataRowChanged(AdornedSticker.DataRowNumber);
        }

        /// <summary>
        /// Applies a StartCellOnSVC value set from outside, where Key is the sheet number and Value
        /// is the sticker index. For example, (2, 5) selects sheet 2, which swaps Sheet through its
        /// callback, and makes sticker 5 the first and adorned one. Writes made by the control
        /// itself are ignored through the guard.
        /// </summary>
        private void UpdateVisualByFirstCellOnSVC(KeyValuePair<int, int> currentLocation)
        {
            if (SettingFirstCellOnSVC)
            {
                return;
            }

            SettingFirstCellOnSVC = true;
            SheetNumber = currentLocation.Key;
            if (Sheet != null)
            {
                Sheet.FirstOnSheetIndex = currentLocation.Value;
                // Setting AdornedSticker also updates the collection's first-on-sheet index and
                // the sheet count when the sticker differs.
                AdornedSticker = Sheet.StickerAtIndex(currentLocation.Value);

                if (Adorner != null)
                {
                    Adorner.SnapToLocation(AdornedSticker.Location);
                }
            }

            SettingFirstCellOnSVC = false;
        }
        #endregion

        #region Event handling
        /// <summary>
        /// Raised from window mouse moves, with the pointer offset inside the sticker under it.
        /// </summary>
        public event EventHandler<MouseOverStickerEventArgs> MouseMoveOverSticker;
        /// <summary>
        /// Raised when a click or a drag ends over the sheet, and when a data-row change selects a
        /// sticker.
        /// </summary>
        public event EventHandler<MouseOverStickerEventArgs> ClickOnSticker;

        /// <summary>
        /// If the pointer leaves the main window during a drag, the drag ends as though the button
        /// had been released at that point.
        /// </summary>
        void MainWindow_MouseLeave(object sender, MouseEventArgs e)
        {
            if (Adorner.AdornerMoving)
            {
                var mouseLoc = e.GetPosition(this);
                DoMouseLeaveWork(mouseLoc);
            }
        }

        /// <summary>
        /// When no drag is in progress, a press on a sticker is handled at once as a click. Handled
        /// is left false otherwise, so the press keeps routing.
        /// </summary>
        void SheetViewerControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!Adorner.AdornerMoving && Sheet != null)
            {
                var mouseLoc = e.GetPosition(this);
                var sticker = Sheet.StickerAtLocation(mouseLoc);
                if (sticker != null)
                {
                    DoMouseLeaveWork(mouseLoc);
                    return;
                }
                e.Handled = false;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Releasing the button anywhere in the window ends a drag that is in progress.
        /// </summary>
        void mainWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var mouseLoc = e.GetPosition(this);
            if (Adorner.AdornerMoving)
            {
                DoMouseLeaveWork(mouseLoc);
            }
        }

        /// <summary>
        /// Shared end for clicks and drags. It clears AdornerMoving and takes the sticker under the
        /// pointer, or the adorned sticker if the release is off the sheet. It raises the click
        /// with the pointer's offset from the sticker's top-left; a pointer at (130, 75) over a
        /// sticker at (100, 50) gives (30, 25). Finally it clears the hover highlight.
        /// </summary>
        private void DoMouseLeaveWork(Point mouseLoc)
        {
            if (Sheet != null)
            {
                if (Adorner.AdornerMoving)
                {
                    Adorner.AdornerMoving = false;
                }
                StickerInfo sticker = Sheet.StickerAtLocation(mouseLoc);
                if (sticker == null)
                {
                    sticker = AdornedSticker;
                }

                if (sticker != null)
                {
                    Point relativePoint = new Point(mouseLoc.X - sticker.Location.X, mouseLoc.Y - sticker.Location.Y);
                    MouseOverStickerEventArgs args = new MouseOverStickerEventArgs(sticker, relativePoint);
                    OnStickerClick(args);
                }

                Sheet.MakeStickerHovered(null);
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Hover highlighting is shown only when no drag is in progress, and it is cleared when the
        /// pointer is over a scroll bar or beyond the viewport edge.
        /// </summary>
        void SheetViewerControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (!Adorner.AdornerMoving && Sheet != null)
            {
                var mouseLoc = e.GetPosition(this);
                var sticker = Sheet.StickerAtLocation(mouseLoc);
                if (MouseOverControl(mouseLoc))
                {
                    Sheet.MakeStickerHovered(sticker);
                }
                else
                {
                    Sheet.MakeStickerHovered(null);
                }
                InvalidateVisual();
            }
        }

        /// <summary>
        /// During a drag, the first move switches the sheet to SetStartingPoint rendering, and
        /// every move drags the adorner and makes the sticker under the pointer the adorned one.
        /// Every move reports the sticker under the pointer and then checks whether to auto-scroll.
        /// </summary>
        void mainWindow_MouseMove(object sender, MouseEventArgs e)
        {
            if (Sheet != null)
            {
                Point mouseLoc = e.GetPosition(this);
                if (Adorner.AdornerMoving)
                {
                    // Only the first move of a drag changes the mode; OnStickerClick sets it back
                    // to Normal when the drag ends.
                    if (Sheet.RenderingMode == ERenderingMode.Normal)
                    {
                        Sheet.RenderingMode = ERenderingMode.SetStartingPoint;
                        InvalidateVisual();
                    }
                    Adorner.UpdateLocation(mouseLoc);
                }

                StickerInfo sticker = Sheet.StickerAtLocation(mouseLoc);
                if (sticker != null)
                {
                    Point relativePoint = new Point(mouseLoc.X - sticker.Location.X, mouseLoc.Y - sticker.Location.Y);
                    MouseOverStickerEventArgs args = new MouseOverStickerEventArgs(sticker, relativePoint);
                    OnMouseMoveOverSticker(args);

                    if (Adorner.AdornerMoving)
                    {
                        AdornedSticker = sticker;
                    }
                }
                // Outside a drag, leaving the viewport clears the hover highlight; the control is
                // redrawn either way.
                if (!Adorner.AdornerMoving)
                {
                    if (!MouseOverControl(mouseLoc))
                    {
                        Sheet.MakeStickerHovered(null);
                    }
                    InvalidateVisual();
                }
                PerformScroll(e);
            }
        }
        #endregion

        #region Autoscroll stuff
        /// <summary>
        /// A positive distance means the pointer is inside the viewport on all four sides; zero or
        /// less means it is on or past an edge, or over the scroll-bar strip.
        /// </summary>
        private bool MouseOverControl(Point mouseLoc)
        {
            EScrollDirection direction;
            double dist = DistanceToControlEdge(mouseLoc, out direction);
            return dist > 0;
        }

        /// <summary>
        /// Maps the pointer into viewport units and returns the smallest of its four edge
        /// distances, along with that edge. For example, with Magnification 2 and HorizontalOffset
        /// 200, left is 100 and mouse X 150 maps to 100 + 50*2 = 200, so the left distance is 100.
        /// With a 600-wide viewport and a 17-wide bar, viewWidth is 582 and the right distance is
        /// 100 + 582 - 200 = 482.
        /// </summary>
        private double DistanceToControlEdge(Point mouseLoc, out EScrollDirection controlEdge)
        {
            // The scroll bar width plus one pixel is taken off both the width and the height, so
            // the strips under both scroll bars count as outside.
            double scrollWidth = _scrollBarWidth + 1;
            double top = ScrollOwner.VerticalOffset / Magnification;
            double left = ScrollOwner.HorizontalOffset / Magnification;

            var controlMouseLoc = left + (mouseLoc.X - left)*Magnification;
            var controlMouseLocY = top + (mouseLoc.Y - top)*Magnification;

            double viewWidth = ScrollOwner.ViewportWidth - scrollWidth;
            double viewHeight = ScrollOwner.ViewportHeight - scrollWidth;

            List<ControlEdgeDistance> distances = new List<ControlEdgeDistance>();
            distances.Add(new ControlEdgeDistance(controlMouseLoc - left, EScrollDirection.Left));
            distances.Add(new ControlEdgeDistance(left + viewWidth - controlMouseLoc, EScrollDirection.Right));
            distances.Add(new ControlEdgeDistance(controlMouseLocY - top, EScrollDirection.Up));
            distances.Add(new ControlEdgeDistance(top + viewHeight - controlMouseLocY, EScrollDirection.Down));
            
            // Min orders the entries through ControlEdgeDistance.CompareTo, which compares
            // Distance alone.
            var min = distances.Min();
            controlEdge = min.Edge;
            return min.Distance;
        }

        /// <summary>
        /// Only acts during a drag. Entering SCROLLZONE starts the timer once, with a direction and
        /// a signed step taken from the adorned sticker's size times Magnification; leaving the
        /// zone stops it. For example, at the Up edge a sticker 100 wide at Magnification 1.5 gives
        /// a step of -150.
        /// </summary>
        private void PerformScroll(MouseEventArgs e)
        {
            Point mousePt = e.GetPosition(this);
            Point thisPt = e.GetPosition(MainWindow);
            if (Adorner.AdornerMoving)
            {
                EScrollDirection controlEdge;
                double dist = DistanceToControlEdge(mousePt, out controlEdge);

                if (dist <= SCROLLZONE)
                {
                    // Direction and step are fixed while the timer runs, so sliding to a different
                    // edge without leaving the zone keeps the old direction.
                    if (!IsAutoScrolling)
                    {
                        AutoScrollDirection = controlEdge;
                        if (controlEdge == EScrollDirection.Down || controlEdge == EScrollDirection.Up)
                        {
                            AutoScrollDistance = AdornedSticker.Width * Magnification;
                        }
                        else
                        {
                            AutoScrollDistance = AdornedSticker.Height * Magnification;
                        }

                        if (controlEdge == EScrollDirection.Up || controlEdge == EScrollDirection.Left)
                        {
                            AutoScrollDistance = (-1) * AutoScrollDistance;
                        }
                        StartAutoScrolling();
                    }
                }
                else
                {
                    if (IsAutoScrolling)
                    {
                        StopAutoScrolling();
                    }
                }
            }
            // Recorded on every call, drag or not, in main-window coordinates.
            _lastMousePosition = new Point(thisPt.X, thisPt.Y);
        }

        private bool IsAutoScrolling
        {
            get { return _scrollTimer.IsEnabled; }
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one Tick handler however many times
        /// scrolling starts.
        /// </summary>
        private void StartAutoScrolling()
        {
            _scrollTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            _scrollTimer.Start();
            _scrollTimer.Tick -= ScrollTimer_Tick;
            _scrollTimer.Tick += ScrollTimer_Tick;
        }

        /// <summary>
        /// Each tick shifts the ScrollViewer by AutoScrollDistance along the chosen axis, then
        /// moves the adorner to the last recorded pointer position.
        /// </summary>
        private void ScrollTimer_Tick(object sender, EventArgs e)
        {
            if (AutoScrollDirection == EScrollDirection.Left || AutoScrollDirection == EScrollDirection.Right)
            {
                ScrollOwner.ScrollToHorizontalOffset(ScrollOwner.HorizontalOffset + AutoScrollDistance);
            }
            else
            {
                ScrollOwner.ScrollToVerticalOffset(ScrollOwner.VerticalOffset + AutoScrollDistance);
            }

            Adorner.UpdateLocation(_lastMousePosition);
        }

        private void StopAutoScrolling()
        {
            _scrollTimer.Stop();
        }

        internal enum EScrollDirection { None, Up, Down, Right, Left };
        /// <summary>
        /// Only the constructor sets None; after that it holds whichever edge last started
        /// auto-scrolling.
        /// </summary>
        private EScrollDirection AutoScrollDirection { get; set; }
        private double AutoScrollDistance { get; set; }
        
        #endregion

        #region Event triggers
        /// <summary>
        /// Raised only when a sticker is present.
        /// </summary>
        private void OnMouseMoveOverSticker(MouseOverStickerEventArgs args)
        {
            if (args.StickerInfo != null)
            {
                if (MouseMoveOverSticker != null)
                {
                    MouseMoveOverSticker(this, args);
                }
            }
        }

        /// <summary>
        /// Raises ClickOnSticker and runs the bound command with the sticker, if there is one. If a
        /// drag had put the sheet in SetStartingPoint mode, it commits the choice: snap and publish
        /// StartCellOnSVC, return to Normal rendering and mark the DataRowIndex sticker active
        /// again.
        /// </summary>
        private void OnStickerClick(MouseOverStickerEventArgs args)
        {
            if (ClickOnSticker != null)
            {
                ClickOnSticker(this, args);
            }

            if (OnClickStickerCommand != null)
            {
                if (args.StickerInfo != null)
                {
                    OnClickStickerCommand.Execute(args.StickerInfo);
                }
            }

            if (Sheet.RenderingMode == ERenderingMode.SetStartingPoint)
            {
                SnapAdornerToSticker();
                Sheet.RenderingMode = ERenderingMode.Normal;
                Sheet.MakeStickerActive(Sheet.StickerForDataRowIndex(DataRowIndex));
                InvalidateVisual();
            }
        }
        #endregion

        #region Overrides
        protected override void OnRender(DrawingContext dc)
        {
            // Copied with ToArray because RemoveVisual changes _visuals during the loop. The
            // children are rebuilt from Sheet on every render, and none are added while Sheet is null.
            foreach (TaggedDrawingVisual visual in _visuals.ToArray())
            {
                RemoveVisual(visual);
            }

            if (Sheet != null)
            {
                foreach (TaggedDrawingVisual visual in Sheet.DrawingVisuals)
                {
                    AddVisual(visual);
                }
            }

            // The base Canvas render still runs after the children have been rebuilt.
            base.OnRender(dc);
        }

        /// <summary>
        /// The list, the visual tree and the logical tree must change together, because
        /// GetVisualChild indexes _visuals directly.
        /// </summary>
        public void AddVisual(TaggedDrawingVisual visual)
        {
            _visuals.Add(visual);
            AddVisualChild(visual);
            AddLogicalChild(visual);
        }

        public void RemoveVisual(TaggedDrawingVisual visual)
        {
            _visuals.Remove(visual);

            RemoveVisualChild(visual);
            RemoveLogicalChild(visual);
        }
        
        /// <summary>
        /// The offered size is ignored and the full sheet size is reported, so the parent
        /// ScrollViewer can scroll over the whole sheet.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (Sheet != null)
            {
                return Sheet.SheetSize;
            }
            else
            {
                return base.ArrangeOverride(finalSize);
            }
        }

        /// <summary>
        /// Measure reports the same full sheet size as arrange; without a Sheet the base Canvas
        /// sizing is used.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (Sheet != null)
            {
                return Sheet.SheetSize;
            }
            else
            {
                return base.MeasureOverride(constraint);
            }
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return _visuals.Count;
            }
        }

        /// <summary>
        /// Indexes follow the order in which OnRender added the sheet's visuals.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        /// <summary>
        /// Returns null when the topmost visual hit is not a TaggedDrawingVisual.
        /// </summary>
        protected TaggedDrawingVisual GetVisual(Point p)
        {
            HitTestResult hitResult = VisualTreeHelper.HitTest(this, p);
            return hitResult.VisualHit as TaggedDrawingVisual;
        }
        #endregion

        #region Dependency properties
        /// <summary>
        /// Scale between sheet coordinates and viewport units; it defaults to 1.0, and each change
        /// recomputes the visible rectangle.
        /// </summary>
        public double Magnification
        {
            get { return (double)GetValue(MagnificationProperty); }
            set { SetValue(MagnificationProperty, value); }
        }

        public static readonly DependencyProperty MagnificationProperty =
            DependencyProperty.Register(
                "Magnification",
                typeof(double),
                typeof(SheetViewerControl),
                new PropertyMetadata(1.0, new PropertyChangedCallback(OnMagnificationChanged)));

        private static void OnMagnificationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var svc = obj as SheetViewerControl;
            if (svc != null)
            {
                svc.SetVisibleRectangle();
            }
        }

        /// <summary>
        /// When a collection exists, each change loads that sheet into Sheet through
        /// SheetForDisplay.
        /// </summary>
        public int SheetNumber
        {
            get { return (int)GetValue(SheetNumberProperty); }
            set { SetValue(SheetNumberProperty, value); }
        }

        public static readonly DependencyProperty SheetNumberProperty =
            DependencyProperty.Register("SheetNumber", typeof(int), typeof(SheetViewerControl), new PropertyMetadata(0, OnSheetNumberChanged));

        private static void OnSheetNumberChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var svc = obj as SheetViewerControl;
            if (svc != null && svc.SheetVisualCollection != null)
            {
                svc.Sheet = svc.SheetVisualCollection.SheetForDisplay((int)args.NewValue);
            }
        }

        /// <summary>
        /// Written by the control from the collection's count for bindings to read; it has no
        /// change callback.
        /// </summary>
        public int NumberOfSheets
        {
            get { return (int)GetValue(NumberOfSheetsProperty); }
            set { SetValue(NumberOfSheetsProperty, value); }
        }

        public static readonly DependencyProperty NumberOfSheetsProperty =
            DependencyProperty.Register("NumberOfSheets", typeof (int), typeof (SheetViewerControl), new PropertyMetadata());

        /// <summary>
        /// A non-null Label is passed to the mediator singleton and may complete the inputs the
        /// collection build needs; a null value is ignored.
        /// </summary>
        public DYMO.CALROREX.Runtime.Label Label
        {
            get { return (DYMO.CALROREX.Runtime.Label)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(
                "Label", 
                typeof(DYMO.CALROREX.Runtime.Label), 
                typeof(SheetViewerControl),
                new PropertyMetadata(null, OnLabelChanged));

        private static void OnLabelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue != null)
            {
                var label = (DYMO.CALROREX.Runtime.Label) args.NewValue;
                SheetLabelMediator.Instance.Label = label;
                ((SheetViewerControl)obj).UpdateSheetVisualCollection();
            }
        }

        /// <summary>
        /// Treated the same way as Label: a non-null table is passed to the mediator and may
        /// trigger the build.
        /// </summary>
        public DataTable DataTable
        {
            get { return (DataTable)GetValue(DataTableProperty); }
            set { SetValue(DataTableProperty, value); }
        }

        public static readonly DependencyProperty DataTableProperty =
            DependencyProperty.Register(
                "DataTable", 
                typeof(DataTable), 
                typeof(SheetViewerControl),
                new PropertyMetadata(null, OnDataTableChanged));

        private static void OnDataTableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue != null)
            {
                var data = (DataTable) args.NewValue;
                SheetLabelMediator.Instance.DataTable = data;
                ((SheetViewerControl)obj).UpdateSheetVisualCollection();
            }
        }

        /// <summary>
        /// Each change moves the display to the sheet and sticker for the new row.
        /// </summary>
        public int DataRowIndex
        {
            get { return (int)GetValue(DataRowIndexProperty); }
            set { SetValue(DataRowIndexProperty, value); }
        }

        public static readonly DependencyProperty DataRowIndexProperty =
            DependencyProperty.Register(
                "DataRowIndex", 
                typeof(int), 
                typeof(SheetViewerControl),
                new PropertyMetadata(0, OnDataRowIndexChanged));

        private static void OnDataRowIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var svc = obj as SheetViewerControl;

            if (svc != null)
            {
                svc.UpdateSheetForDataRowChanged((int)args.NewValue);
            }
        }

        /// <summary>
        /// A non-null mapping is passed to the mediator and may trigger the build; null is ignored.
        /// </summary>
        public DataMappingListCollection DataMapping
        {
            get { return (DataMappingListCollection)GetValue(DataMappingProperty); }
            set { SetValue(DataMappingProperty, value); }
        }

        public static readonly DependencyProperty DataMappingProperty =
            DependencyProperty.Register(
                "DataMapping", 
                typeof(DataMappingListCollection), 
                typeof(SheetViewerControl),
                new PropertyMetadata(null, OnDataMappingChanged));

        private static void OnDataMappingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue != null)
            {
                SheetLabelMediator.Instance.DataMappings = args.NewValue as DataMappingListCollection;
                ((SheetViewerControl)obj).UpdateSheetVisualCollection();
            }
        }

        /// <summary>
        /// Replacing a SheetInfo discards the existing collection so it is rebuilt from the new
        /// one; the current Sheet is left as it is until then.
        /// </summary>
        public SheetInfo SheetInfo
        {
            get { return (SheetInfo)GetValue(SheetInfoProperty); }
            set { SetValue(SheetInfoProperty, value); }
        }

        public static readonly DependencyProperty SheetInfoProperty =
            DependencyProperty.Register(
                "SheetInfo", 
                typeof(SheetInfo), 
                typeof(SheetViewerControl),
                new PropertyMetadata(null, OnSheetInfoChanged));

        private static void OnSheetInfoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var svc = (SheetViewerControl)obj;

            if (args.OldValue != null)
            {
                svc.SheetVisualCollection = null;
            }

            if (args.NewValue != null)
            {
                svc.UpdateSheetVisualCollection();
            }
        }

        /// <summary>
        /// Key is the sheet number and Value is the index of the first sticker; the default is (1,
        /// 0). Writes from outside move the adorner, and the control writes it back when a starting
        /// point is committed.
        /// </summary>
        public KeyValuePair<int, int> StartCellOnSVC
        {
            get { return (KeyValuePair<int, int>)GetValue(StartCellOnSVCProperty); }
            set { SetValue(StartCellOnSVCProperty, value); }
        }

        public static readonly DependencyProperty StartCellOnSVCProperty =
            DependencyProperty.Register(
                "StartCellOnSVC",
                typeof(KeyValuePair<int, int>),
                typeof(SheetViewerControl),
                new FrameworkPropertyMetadata(new KeyValuePair<int, int>(1, 0), OnFirstCellChanged));

        private static void OnFirstCellChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var svc = obj as SheetViewerControl;
            var newValue = (KeyValuePair<int, int>)args.NewValue;

            svc.UpdateVisualByFirstCellOnSVC(newValue);
        }

        public ISheetVisual Sheet
        {
            get { return GetValue(SheetProperty) as ISheetVisual; }
            set { SetValue(SheetProperty, value); }
        }

        /// <summary>
        /// AffectsMeasure and AffectsRender make a new sheet trigger a new measure to its SheetSize
        /// and an OnRender that rebuilds the child visuals.
        /// </summary>
        public static readonly DependencyProperty SheetProperty =
            DependencyProperty.Register(
                "Sheet",
                typeof(ISheetVisual),
                typeof(SheetViewerControl),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
                    OnSheetChanged));

        /// <summary>
        /// Subscribes the control to the new sheet and to the mediator, and removes the
        /// subscriptions tied to the old sheet. If the control is already loaded, it also refreshes
        /// the visible rectangle and the adorner.
        /// </summary>
        private static void OnSheetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var svc = obj as SheetViewerControl;
            if (args.NewValue != null)
            {
                svc.Sheet.SheetChanged += svc.Invalidate;
                SheetLabelMediator.Instance.MediatorPropertyChanged += svc.Invalidate;

                if (svc.ControlLoaded)
                {
                    svc.SetVisibleRectangle();
                    svc.InitializeAdorner();
                }
            }
            if (args.OldValue != null)
            {
                var oldVisual = args.OldValue as ISheetVisual;
                oldVisual.SheetChanged -= svc.Invalidate;
                SheetLabelMediator.Instance.MediatorPropertyChanged -= svc.Invalidate;
            }
        }

        /// <summary>
        /// Executed with the clicked StickerInfo after ClickOnSticker is raised; it is registered
        /// without metadata, so it defaults to null.
        /// </summary>
        public System.Windows.Input.ICommand OnClickStickerCommand
        {
            get { return GetValue(OnClickStickerCommandProperty) as System.Windows.Input.ICommand; }
            set { SetValue(OnClickStickerCommandProperty, value); }
        }

        public static readonly DependencyProperty OnClickStickerCommandProperty =
            DependencyProperty.Register(
                "OnClickStickerCommand",
                typeof(System.Windows.Input.ICommand),
                typeof(SheetViewerControl)
            );

        #endregion

        #region private classes
        /// <summary>
        /// Pairs an edge distance with its edge so that Min in DistanceToControlEdge can pick the
        /// nearest edge together with its direction.
        /// </summary>
        internal class ControlEdgeDistance : IComparable<ControlEdgeDistance>
        {
            internal ControlEdgeDistance(double distance, EScrollDirection edge)
            {
                Distance = distance;
                Edge = edge;
            }

            internal double Distance { get; set; }
            internal EScrollDirection Edge { get; set; }

            /// <summary>
            /// Orders entries by Distance alone: -1 when this one is smaller, 0 when equal, 1 when
            /// larger.
            /// </summary>
            public int CompareTo(ControlEdgeDistance other)
            {
                if (other.Distance > Distance)
                {
                    return -1;
                }
                if (other.Distance == Distance)
                {
                    return 0;
                }

                return 1;
            }
        }
        #endregion
    }
}
