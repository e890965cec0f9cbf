using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.DataSerializationControls
{
    public class CellAdorner : Adorner
    {
        #region Properties
        private Brush Brush { get; set; }
        #endregion

        #region Constructors
        public CellAdorner(UIElement element, Brush brush) : base(element)
        {
            Brush = brush;
        }
        #endregion

        #region Event Handlers

        protected override void OnRender(DrawingContext drawingContext)
        {
            double radiusX = 3;
            double radiusY = 1;
            // The top edge starts 3 pixels down while the side inset is 3 and the height is
            // shortened by only 2.
            Point ptTopLeft = new Point(radiusX, 3 * radiusY); //I am having a 3 pixel offset here to make sure it is just the upper border which is having a bold border border over it.
            // For a cell of 100x20 this gives a 94x18 rectangle at (3, 3).
            Size size = new Size(AdornedElement.DesiredSize.Width - 2 * radiusX, AdornedElement.DesiredSize.Height - 2 * radiusY);
            Rect trackedRectangle = new Rect(ptTopLeft, size);

            Brush brush = Brush;
            // Cloned so setting the opacity leaves the shared brush untouched; a frozen brush
            // could not be changed.
            Brush transBrush = brush.Clone();
            // Fill at 20% opacity, outline at full strength.
            transBrush.Opacity = 0.2;
            drawingContext.DrawRectangle(transBrush, new Pen(brush, 2), trackedRectangle);
            base.OnRender(drawingContext);
        }
        #endregion
    }
}
