using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Represents GuidelineAdorner. Used to indicate the Moving of elements
    /// </summary>
    public class GuidelineAdorner : Adorner
    {
        #region Members

        private Point _startPoint;
        private Point _endPoint;
        private Brush _brush;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the GuidelineAdorner class.
        /// </summary>
        /// <param name="adornedElement">Element that adorn.</param>
        /// <param name="startPoint">Start point.</param>
        /// <param name="endPoint">End point.</param>
        /// <param name="brush">The brush that used to draw.</param>
        public GuidelineAdorner(UIElement adornedElement, Point startPoint, Point endPoint, Brush brush)
            : base(adornedElement)
        {
            this._startPoint = startPoint;
            this._endPoint = endPoint;
            this._brush = brush;
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
        /// Draw guideline use start point, end point and brush that specified in the constructor.
        /// </summary>
        /// <param name="drawingContext">Reference to the DrawingContext object drawing instructions for a specific element.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Draws a line one unit wide in the adorned element's coordinates. Points set in the
            // constructor do not change, so a move needs a new adorner.
            drawingContext.DrawLine(new Pen(this._brush, 1.0), this._startPoint, this._endPoint);
        }

        #endregion
    }
}
