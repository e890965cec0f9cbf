/*
 * Captures a picture of the adorned element once, at construction, and paints it in OnRender at
 * the element's size plus the extra width and height. The picture is either a live VisualBrush or
 * a one-off bitmap. Both transform properties share one change callback, which rebuilds the
 * RenderTransform from whichever transforms are set. An animation can therefore animate the
 * transforms' own values, or swap in new transform objects, and the group stays current. The
 * constructor assigns both transforms, which builds the first group.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Draws a picture of the adorned element that a storyboard can scale and move
    /// (TranslateTransform.X/Y, ScaleTransform.ScaleX/Y); used for the saved-label animation.
    /// </summary>
    public class AnimatedAdorner : Adorner
    {
        public static readonly DependencyProperty TranslateTransformProperty = DependencyProperty.Register("TranslateTransform", typeof(TranslateTransform), typeof(AnimatedAdorner), new PropertyMetadata(null, OnTransformChanged));

        public static readonly DependencyProperty ScaleTransformProperty = DependencyProperty.Register("ScaleTransform", typeof(ScaleTransform), typeof(AnimatedAdorner), new PropertyMetadata(null, OnTransformChanged));

        private Brush _picture;
        private Size _size;

        /// <summary>
        /// The picture is taken now (a later change of the element does not show) unless liveContent
        /// is set; extraWidth/extraHeight widen it past the element's size.
        /// </summary>
        public AnimatedAdorner(UIElement adornedElement, double opacity, double extraWidth, double extraHeight, bool liveContent)
            : base(adornedElement)
        {
            // Turning off hit testing keeps the mouse reaching the elements under the picture.
            IsHitTestVisible = false;
            Opacity = opacity;
            _size = new Size(adornedElement.RenderSize.Width + extraWidth, adornedElement.RenderSize.Height + extraHeight);
            // A bitmap needs at least one pixel in each direction. A size under 1, for example a
            // width of 0.5 or one made negative by a negative extra width, falls back to the
            // VisualBrush, just as liveContent does.
            if (liveContent || _size.Width < 1 || _size.Height < 1)
            {
                // With no stretch and a top-left anchor, the element keeps its own size in the
                // corner, so any extra width or height stays empty instead of stretching the
                // picture.
                _picture = new VisualBrush(adornedElement) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top };
            }
            else
            {
                // Ceiling rounds up so a fractional edge is not cut off: 120.3 by 40.7 gives a 121
                // by 41 bitmap, at 96 DPI or one pixel per unit.
                RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Math.Ceiling(_size.Width), (int)Math.Ceiling(_size.Height), 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(adornedElement);
                _picture = new ImageBrush(bitmap);
            }
            // Each assignment runs OnTransformChanged. After the first, the group holds only the
            // scale, because the translate is still null; after the second, it holds both.
            ScaleTransform = new ScaleTransform();
            TranslateTransform = new TranslateTransform();
        }

        public TranslateTransform TranslateTransform
        {
            get { return (TranslateTransform)GetValue(TranslateTransformProperty); }
            set { SetValue(TranslateTransformProperty, value); }
        }

        public ScaleTransform ScaleTransform
        {
            get { return (ScaleTransform)GetValue(ScaleTransformProperty); }
            set { SetValue(ScaleTransformProperty, value); }
        }

        private static void OnTransformChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnimatedAdorner adorner = (AnimatedAdorner)d;
            // A new group is built each time. Scale is added before translate, so scaling acts
            // about the adorner's origin and the shift is not scaled: ScaleX 0.5 with X 100 moves
            // the half-width picture 100 units, not 50.
            TransformGroup group = new TransformGroup();
            if (adorner.ScaleTransform != null)
                group.Children.Add(adorner.ScaleTransform);
            if (adorner.TranslateTransform != null)
                group.Children.Add(adorner.TranslateTransform);
            adorner.RenderTransform = group;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Rect(_size) starts at 0,0, the adorned element's top-left corner, and covers the
            // widened size.
            drawingContext.DrawRectangle(_picture, null, new Rect(_size));
        }
    }
}
