/*
 * Draws a rectangle over the adorned element, filled with a supplied visual brush and stroked with
 * a 2-unit pen, at a vertical offset given by YPosition. Changing YPosition invalidates measure,
 * arrange and render through its metadata. The change callback then invokes the dispatcher at
 * Render priority, so queued layout and render work runs before the setter returns. The
 * constructor stores the outline size, pen and brush that OnRender reuses on every pass.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class GridViewMoveAdorner : Adorner
    {
        /// <summary>
        /// A shared no-op; invoking it only makes the caller wait until the dispatcher has reached
        /// Render priority.
        /// </summary>
        private static Action EmptyDelegate = delegate { };

        public static readonly DependencyProperty YPositionProperty =
            DependencyProperty.RegisterAttached("YPosition", typeof (double), typeof (GridViewMoveAdorner),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
                    YPositionChanged));

        public double YPosition
        {
            get { return (double)GetValue(YPositionProperty); }
            set { SetValue(YPositionProperty, value); }
        }

        private static void YPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var adorner = d as GridViewMoveAdorner;

            adorner.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }

        public GridViewMoveAdorner(UIElement adornedElement, Rect rect, System.Windows.Media.Brush color, VisualBrush visualBrush) : base(adornedElement)
        {
            Outline = rect;

            Pen = new Pen(color, 2);
            VisualBrush = visualBrush;
            Outline = rect;
        }

        private Rect Outline { get; set; }
        private Pen Pen { get; set; }
        private VisualBrush VisualBrush { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var yPos = YPosition;
            // Only Outline's size is used and x stays 0: for a 100x20 outline and YPosition 40,
            // the rectangle spans (0,40) to (100,60).
            var r = new System.Windows.Rect(new System.Windows.Point(0, yPos), new System.Windows.Size(Outline.Width, Outline.Height));
            drawingContext.DrawRectangle(VisualBrush, Pen, r);
            base.OnRender(drawingContext);
        }
    }
}
