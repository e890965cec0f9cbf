/*
 * Hosts a StickerSelector in the adorner layer over a framework element and positions it. A left
 * button press sets AdornerMoving, which is mirrored onto the child control. While that flag is
 * set, UpdateLocation centres the selector on the given point. SnapToLocation places it just left
 * of a point. Each move refreshes the adorner layer.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using AdornedControl;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    public class StickerSelectorAdorner : FrameworkElementAdorner
    {
        private const double APPROXIMATEWIDTH = 36;
        private bool _adornerMoving;

        public StickerSelectorAdorner(FrameworkElement adornedControl) :
            base(new StickerSelector(), adornedControl)
        {
            // GetAdornerLayer returns null when no layer exists above the element. The later
            // Update calls would then throw NullReferenceException.
            AdornerLayer = AdornerLayer.GetAdornerLayer(adornedControl);
        }

        protected AdornerLayer AdornerLayer { get; set; }

        public bool AdornerMoving
        {
            get
            {
                return _adornerMoving;
            }
            set
            {
                _adornerMoving = value;
                ((StickerSelector)child).AdornerMoving = value;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            AdornerMoving = true;
            base.OnMouseLeftButtonDown(e);
        }

        public void SnapToLocation(Point loc)
        {
            double w = ActualWidth;
            if (w == 0) // element was not rendered yet so we dont know actual width, we use approximate
                w = APPROXIMATEWIDTH;
            // The selector's right edge lands 6 pixels left of the point, and its top 4 pixels
            // above it. For example, loc (200, 50) with the 36 fallback width gives (158, 46).
            this.PositionX = loc.X - w - 6;
            this.PositionY = loc.Y - 4.0;
            this.AdornerLayer.Update(); 
        }

        public void UpdateLocation(Point pos)
        {
            if (AdornerMoving)
            {
                // This does nothing unless AdornerMoving is set, so pointer moves before a left
                // button press leave the selector in place.
                this.PositionX = pos.X - this.ActualWidth / 2.0;
                this.PositionY = pos.Y - this.ActualHeight / 2.0;
                this.AdornerLayer.Update();
            }
        }
    }
}
