/*
 * Draws label content with aliased edges, so shapes render without anti-aliasing.
 */
namespace DYMO.CALROREX.Runtime
{
    using Media = System.Windows.Media;

	public class LabelDrawingVisual : Media.DrawingVisual
	{
        public LabelDrawingVisual()
        {
            VisualEdgeMode = Media.EdgeMode.Aliased;
        }
	}
}
