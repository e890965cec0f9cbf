/*
 * Adorner that draws one straight line, in a given brush, between two fixed points in the adorned
 * element's coordinate space.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls
{
    public class WarningLineAdorner : Adorner
    {
        private Point _startPoint;
        private Point _endPoint;
        private Brush _brush;

        public WarningLineAdorner(UIElement adornedElement, Point startPoint, Point endPoint, Brush brush)
            : base(adornedElement)
        { 
            this._startPoint = startPoint;
            this._endPoint = endPoint;
            this._brush = brush;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A new 2-unit-wide pen is built on each render.
            drawingContext.DrawLine(new Pen(this._brush, 2), this._startPoint, this._endPoint);
        }
    }
}
