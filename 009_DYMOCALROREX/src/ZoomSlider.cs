using System.Windows.Controls;

namespace DYMO.CALROREX
{
    /// <summary>
    /// The design zoom slider of the main window.
    /// </summary>
    public class ZoomSlider : Slider
    {
    }
}
