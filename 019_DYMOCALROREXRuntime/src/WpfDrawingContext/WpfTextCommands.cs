/*
 * Holds single draw operations that are recorded during text layout and run later on a WPF
 * DrawingContext. Each command keeps its own coordinates, which are read in whatever transform and
 * clip are pushed when Execute is called.
 */
using System.Windows.Media;
namespace DYMO.CALROREX.Runtime.WpfDrawingContext
{
    internal class WpfLineCommand : IWpfCommand
    {
        private readonly float _x0;
        private readonly float _x1;
        private readonly float _y0;
        private readonly float _y1;
        private readonly Pen _pen;

        public WpfLineCommand(float x0, float y0, float x1, float y1, Pen pen)
        {
            _x0 = x0;
            _x1 = x1;
            _y0 = y0;
            _y1 = y1;
            _pen = pen;
        }

        public void Execute(DrawingContext drawingContext)
        {
            drawingContext.DrawLine(_pen, new System.Windows.Point(_x0, _y0), new System.Windows.Point(_x1, _y1));
        }
    }

    /// <summary>
    /// Draws prepared text with its top-left corner at (x, y). In the layout code, x is the span's
    /// running offset in the line and y is 0.
    /// </summary>
    internal class WpfTextCommand : IWpfCommand
    {
        private readonly float _x;
        private readonly float _y;
        private readonly FormattedText _formattedText;

        public WpfTextCommand(FormattedText formattedText, float x, float y)
        {
            _formattedText = formattedText;
            _x = x;
            _y = y;
        }

        public void Execute(DrawingContext drawingContext) => drawingContext.DrawText(_formattedText, new System.Windows.Point(_x, _y));
    }
}
