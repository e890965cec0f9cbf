using System.Globalization;
using System.Windows;
using System.Windows.Media;

using DYMO.Common;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Ruler along the design surface: a mark every tenth of an inch (English) or every millimetre
    /// (Metric), numbered every inch / centimetre, starting at ZeroPosition. The vertical ruler is
    /// the same element turned by a LayoutTransform, so its Height is its thickness.
    /// </summary>
    public class Ruler : FrameworkElement
    {
        public MeasureUnits MeasureUnits { get; set; }

        /// <summary>Position of the 0 mark, in device independent pixels.</summary>
        public double ZeroPosition { get; set; }

        protected override void OnRender(DrawingContext dc)
        {
            bool metric = MeasureUnits == MeasureUnits.Metric;
            double step = metric ? 96 / 25.4 : 9.6;
            int major = 10;
            Pen pen = new Pen(Brushes.Gray, 1);
            dc.DrawRectangle(Brushes.White, null, new Rect(RenderSize));
            for (int i = (int)(-ZeroPosition / step); ZeroPosition + i * step <= ActualWidth; i++)
            {
                double x = ZeroPosition + i * step;
                double len = i % major == 0 ? ActualHeight : (i % 5 == 0 ? ActualHeight / 2 : ActualHeight / 4);
                dc.DrawLine(pen, new Point(x, ActualHeight - len), new Point(x, ActualHeight));
                if (i % major == 0)
                    dc.DrawText(new FormattedText((i / major).ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight, new Typeface("Segoe UI"), 9, Brushes.Black), new Point(x + 2, 0));
            }
        }
    }
}
