/*
 * Draws yellow vertical marker lines, one for each value in ChipCollection. Each value is read as
 * a length in centimetres or inches, according to Unit. DipHelper converts it to device
 * independent pixels, the result is multiplied by Zoom, and that becomes the x position of the
 * line. Odd-numbered entries span the full height, and even-numbered entries cover only the lower
 * half, so neighbouring marks alternate in length. Replacing any of the three properties triggers
 * a new render through AffectsRender.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// A class using for binding a list of positions to generate vertical lines
    /// when drawing
    /// </summary>
    public class ChipCanvas : FrameworkElement
    {
        /// <summary>
        /// A 2-pixel-wide pen shared by every line this element draws.
        /// </summary>
        private readonly Pen YellowPen = new Pen(Brushes.Yellow, 2);

        public static readonly DependencyProperty ChipCollectionProperty = DependencyProperty.Register(
            "ChipCollection", typeof(ICollection<double>), typeof(ChipCanvas),
            new FrameworkPropertyMetadata(new System.Collections.ObjectModel.ObservableCollection<double>(), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register(
            "Unit", typeof(Unit), typeof(ChipCanvas),
            new FrameworkPropertyMetadata(Unit.Cm, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Zoom ratio
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(
            "Zoom", typeof(double), typeof(ChipCanvas),
            new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsRender));

        public ICollection<double> ChipCollection
        {
            get { return (ICollection<double>)GetValue(ChipCollectionProperty); }
            set { SetValue(ChipCollectionProperty, value); }
        }

        public Unit Unit
        {
            get { return (Unit)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            // InvalidateVisual here runs only when Zoom is assigned through this wrapper; values
            // set by binding or SetValue rely on AffectsRender alone.
            set { SetValue(ZoomProperty, value); InvalidateVisual();}
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (this.ChipCollection != null)
            {
                // One-based index of the entry being drawn, used to alternate line lengths.
                int i = 1;
                this.ChipCollection.ToList().ForEach(_chip =>
                {
                    double unit;
                    // Example: 2.54 cm gives 96 DIP, and with Zoom 1.5 the line sits at x = 144.
                    unit = this.Unit == Unit.Cm ? DipHelper.CmToDip(_chip) : DipHelper.InchToDip(_chip);
                    // in case Zoom Enable
                    unit = unit * this.Zoom;
                    // Even positions (second, fourth, …) draw from the bottom edge up to half the
                    // height, for example y 40 to y 20 when Height is 40. Odd positions run from
                    // top to bottom.
                    if (i % 2 == 0)
                        drawingContext.DrawLine(YellowPen,
                            new Point(unit, this.Height), new Point(unit, this.Height / 2));
                    else
                        drawingContext.DrawLine(YellowPen,
                            new Point(unit, 0), new Point(unit, this.Height));
                    i++;
                });
            }
        }
    }
}
