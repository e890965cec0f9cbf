// Stands in for AdornedControl.FrameworkElementAdorner: an adorner that shows one FrameworkElement
// over the adorned element, at PositionX/PositionY when they are set.
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AdornedControl
{
    public class FrameworkElementAdorner : Adorner
    {
        protected FrameworkElement child;

        public FrameworkElementAdorner(FrameworkElement adornerChildElement, FrameworkElement adornedElement)
            : base(adornedElement)
        {
            child = adornerChildElement;
            AddLogicalChild(child);
            AddVisualChild(child);
        }

        public double PositionX { get; set; } = double.NaN;

        public double PositionY { get; set; } = double.NaN;

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            return child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double x = double.IsNaN(PositionX) ? 0 : PositionX;
            double y = double.IsNaN(PositionY) ? 0 : PositionY;
            child.Arrange(new Rect(x, y, child.DesiredSize.Width, child.DesiredSize.Height));
            return finalSize;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }
    }
}
