/*
 * Draws a small black circle centred on the adorned element's top-right corner, with a white "X"
 * over it. It also registers a bubbling routed event, CloseAdornerClick, for other code to raise
 * or handle.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.DataSerializationControls
{
    public class CloseAdorner : Adorner
    {
        #region Members
        private double _radius = 5;
        public static readonly RoutedEvent CloseAdornerClickEvent = EventManager.RegisterRoutedEvent("CloseAdornerClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CloseAdorner));
        #endregion

        #region Constructors
        public CloseAdorner(UIElement adornedControl) : base(adornedControl)
        {
            Name = "CloseAdorner";
        }
        #endregion

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The centre sits at the right edge and top of the desired size, so the radius-5
            // circle sticks out 5 pixels past that corner both up and to the right.
            Point ptCenter = new Point(DesiredSize.Width, 0);
            Brush brush = Brushes.Black;
            drawingContext.DrawEllipse(brush, null, ptCenter, _radius, _radius);

            FormattedText ft = new FormattedText("X",
                                                 CultureInfo.CurrentCulture,
                                                 FlowDirection.LeftToRight,
                                                 new Typeface("arial"),
                                                 8,
                                                 Brushes.White);
            // DrawText takes the text's top-left corner, so the centre is moved by half a radius
            // left and a full radius up. For example, centre (100, 0) gives an origin of (97.5,
            // -5).
            ptCenter.X -= (_radius / 2);
            ptCenter.Y -= (_radius);
            drawingContext.DrawText(ft, ptCenter);


            base.OnRender(drawingContext);
        }
    }
}
