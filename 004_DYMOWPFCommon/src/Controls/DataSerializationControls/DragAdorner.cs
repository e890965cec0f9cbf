/*
 * Draws a 5-pixel square grip, in the adorned Border's brush, centred on the middle of the
 * Border's left or right edge. The side is chosen once, at construction. While the pointer is over
 * the grip, the cursor becomes a horizontal resize arrow and is put back on leave.
 * SerializationDataSelectionEventArgs adds that same side value to the bubbling DragBegin and
 * DragEnd routed events, which are typed with the delegate declared here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.DataSerializationControls
{
    public class SerializationDataSelectionEventArgs : RoutedEventArgs
    {
        #region Properties
        public ERightLeft RightLeft { get; set; }
        #endregion

        #region Constructor
        public SerializationDataSelectionEventArgs(RoutedEvent routedEvent, ERightLeft rightLeft, object source)
            : base(routedEvent, source)
        {
            RightLeft = rightLeft;
        }
        #endregion
    }

    public class DragAdorner : Adorner
    {
        #region Members
        public delegate void SerializationDataSelectionEventHandler(object sender, SerializationDataSelectionEventArgs args);
        public static readonly RoutedEvent DragBeginEvent = EventManager.RegisterRoutedEvent("DragBegin", RoutingStrategy.Bubble, typeof(SerializationDataSelectionEventHandler), typeof(DragAdorner));
        public static readonly RoutedEvent DragEndEvent = EventManager.RegisterRoutedEvent("DragEnd", RoutingStrategy.Bubble, typeof(SerializationDataSelectionEventHandler), typeof(DragAdorner));
        /// <summary>
        /// Keeps the cursor that was in effect on MouseEnter so that MouseLeave can restore it.
        /// Only one value is kept.
        /// </summary>
        private Cursor _cachedCursor;
        #endregion

        #region Properties
        public ERightLeft RightLeft { get; private set; }
        #endregion

        #region Constructors
        public DragAdorner(UIElement adornedElement, ERightLeft rl)
                : base(adornedElement)
        {
            RightLeft = rl;

            MouseEnter += (o, a) =>
                                  {
                                      _cachedCursor = Cursor;
                                      Cursor = Cursors.SizeWE;
                                  };
            MouseLeave += (o, a) => { Cursor = _cachedCursor; };
        }
        #endregion

        #region Event Handlers
        protected override void OnRender(DrawingContext drawingContext)
        {
            double size = 5;
            Point loc = new Point();
            // Subtracting half the size centres the square on the edge. A Left grip gets X = -2.5.
            // A Right grip on a 100-wide element gets X = 97.5. A height of 20 gives Y = 7.5.
            loc.X = (-1 * size) / 2;
            if (RightLeft == ERightLeft.Right)
            {
                loc.X = DesiredSize.Width - size / 2;
            }
            loc.Y = DesiredSize.Height / 2 - size / 2;
            Rect trackedRectangle = new Rect(loc, new Size(size, size));

            // The cast requires the adorned element to be a Border; any other element throws
            // InvalidCastException when it renders.
            Brush brush = ((Border)AdornedElement).BorderBrush;
            drawingContext.DrawRectangle(brush, new Pen(brush, 2), trackedRectangle);
            base.OnRender(drawingContext);
        }
        #endregion
    }
}
