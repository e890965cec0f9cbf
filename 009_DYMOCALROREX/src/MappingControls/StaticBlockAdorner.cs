/*
 * Draws a drag preview over a TextBlock. The constructor copies the block's text, margin and font
 * family into a canvas, paints it through a VisualBrush into a Rectangle, and makes that rectangle
 * the adorner's only visual child. OnRender draws a gray gradient box with a border at the adorned
 * element's desired size, and the preview sits above it. Setting Position asks the adorner layer
 * to update, which makes it call GetDesiredTransform and apply the new offset. The adorned element
 * must be a TextBlock, or the casts in the constructor throw.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Shapes;

using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.MappingControls
{
    public class StaticBlockAdorner : Adorner
    {
        #region members

        private Rectangle _preview;
        /// <summary>
        /// The offset starts at zero, so a new adorner covers the element exactly.
        /// </summary>
        private Point _position = new Point(0, 0);

        #endregion

        #region constructor

        public StaticBlockAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            VisualBrush brush = new VisualBrush();
            // With Stretch.None the copied text keeps its natural size instead of being scaled to
            // fill the rectangle.
            brush.Stretch = Stretch.None;

            // get the brush
            Canvas canvas = new Canvas();
            // Sizes are read once from RenderSize, so the element must already be laid out; later
            // size changes are not followed.
            canvas.Width = adornedElement.RenderSize.Width;
            canvas.Height = adornedElement.RenderSize.Height;
            TextBlock textBlock = new TextBlock();
            textBlock.Text = ((TextBlock)adornedElement).Text;
            textBlock.Margin = ((TextBlock)adornedElement).Margin;
            textBlock.FontFamily = ((TextBlock)adornedElement).FontFamily;
            textBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            canvas.Children.Add(textBlock);
            brush.Visual = canvas;


            // preview field
            _preview = new Rectangle();
            _preview.Width = adornedElement.RenderSize.Width;
            _preview.Height = adornedElement.RenderSize.Height;
            _preview.Fill = brush;
            AddVisualChild(_preview);



        }

        #endregion

        #region events

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Uses DesiredSize, while the preview rectangle was sized from RenderSize.
            Rect adornedElementRect = new Rect(AdornedElement.DesiredSize);

            Pen renderPen = new Pen(new SolidColorBrush(Colors.DarkGray), 1.0);
            
            // Gradient offsets, not list order, decide the colors: offset 0 gives the light top
            // and offset 1 the darker bottom.
            Brush gradient = new LinearGradientBrush
            {
                StartPoint = new Point(0.5, 0),
                EndPoint = new Point(0.5, 1),
                GradientStops =
                {
                    new GradientStop(Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), 1),
                    new GradientStop(Color.FromArgb(0xFF, 0xFA, 0xFA, 0xFA), 0),
                }
            };

            // draw the preview
            drawingContext.DrawRectangle(gradient, 
                renderPen, 
                adornedElementRect);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Size requests come from the preview rectangle alone.
            _preview.Measure(constraint);

            return _preview.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The preview fills the whole arranged area.
            _preview.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored because VisualChildrenCount reports a single child.
            return _preview;
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        #endregion

        #region properties

        public Point Position
        {
            get
            {
                return _position;
            }
            set
            {
                // Stores a copy of the point and refreshes the layer.
                _position = new Point(value.X, value.Y);
                UpdatePosition();
            }
        }
        private void UpdatePosition()
        {

            // update the adorner
            AdornerLayer adornerLayer = this.Parent as AdornerLayer;
            // Before the adorner is added to a layer, Parent is not an AdornerLayer, so the
            // position is only stored and shows at the layer's next update.
            if (adornerLayer != null)
            {
                adornerLayer.Update(this.AdornedElement);
            }
        }

        #endregion

        #region overrides
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {

            GeneralTransformGroup group = new GeneralTransformGroup();
            // The base transform is applied first and then shifted by the stored position.
            group.Children.Add(base.GetDesiredTransform(transform));
            // Compensate the parent guider (canvas) position on the container as our
            // position in the container are in screen coordinates
            group.Children.Add(new TranslateTransform(_position.X, _position.Y));
            return group;
        }
        #endregion

    }
}
