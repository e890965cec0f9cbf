/*
 * Accumulates vector geometry into one SkiaSharp path that callers later fetch as a native object
 * for drawing. Label draw commands, given in inches, are converted to pixels through
 * ResolutionHelper before being appended, while MoveTo, LineTo, AddRoundedRect and AddOval pass
 * their values to Skia unconverted. Calls build on each other in order, since LineTo and arcs
 * continue from the path's current point.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI.Skia
{    
    [DYMOExport(typeof(IPath))]
    internal class SkiaPath : IPath
    {
        private SKPath _path;

        public SkiaPath()
        {
            // Even-odd filling leaves holes where subpaths overlap an even number of times, for
            // example an oval added inside a rectangle.
            _path = new SKPath {FillType = SKPathFillType.EvenOdd};
        }

        public void AddElement(IPathElement element, IResolution resolution)
        {                        
            // Each branch returns, so at most one handler runs; an element of any other type adds
            // nothing and raises no error.
            if (element is LineDrawCommand)
            {
                AddLine(element as LineDrawCommand, resolution);
                return;
            }

            if (element is LineToDrawCommand)
            {
                AddLineTo(element as LineToDrawCommand, resolution);
                return;
            }

            if (element is ArcDrawCommand)
            {
                AddArc(element as ArcDrawCommand, resolution);
                return;
            }

            if (element is RoundRectangleDrawCommand)
            {
                AddRoundRect(element as RoundRectangleDrawCommand, resolution);
                return;
            }

            if (element is RectangleDrawCommand)
                AddRect(element as RectangleDrawCommand, resolution);
        }

        public void MoveTo(float x, float y)
        {
            _path.MoveTo(x, y);
        }

        public void LineTo(float x, float y)
        {
            _path.LineTo(x, y);
        }

        public void AddRoundedRect(DYMORect rect, float rx, float ry)
        {
            // The radii go to Skia as given, with no resolution conversion.
            _path.AddRoundRect(rect.ToSKRect(), rx, ry);
        }

        public void AddOval(DYMORect rect)
        {
            _path.AddOval(rect.ToSKRect());
        }

        public void Close()
        {
            _path.Close();
        }

        /// <summary>
        /// Hands out the live path itself, so anything added afterwards also appears in the
        /// returned object.
        /// </summary>
        public object GetNativePath()
        {
            return _path;
        }

        private void AddRoundRect(RoundRectangleDrawCommand rrdc, IResolution resolution)
        {
            var x = ResolutionHelper.ToPixelFromInches(rrdc.X, resolution);
            var y = ResolutionHelper.ToPixelFromInches(rrdc.Y, resolution);
            // SKRect takes left, top, right and bottom, so these hold edges, not sizes: if X
            // converts to 100 px and Width to 200 px, the right edge is 300.
            var width = x + ResolutionHelper.ToPixelFromInches(rrdc.Width, resolution);
            var height = y + ResolutionHelper.ToPixelFromInches(rrdc.Height, resolution);
            var rx = ResolutionHelper.ToPixelFromInches(rrdc.Rx, resolution);
            var ry = ResolutionHelper.ToPixelFromInches(rrdc.Ry, resolution);

            _path.AddRoundRect(new SKRect(x, y, width, height), rx, ry);
        }
        
        private void AddRect(RectangleDrawCommand rdc, IResolution resolution)
        {
            var x = ResolutionHelper.ToPixelFromInches(rdc.X, resolution);
            var y = ResolutionHelper.ToPixelFromInches(rdc.Y, resolution);
            // Same edge arithmetic as in AddRoundRect: "width" and "height" are the right and
            // bottom edges.
            var width = x + ResolutionHelper.ToPixelFromInches(rdc.Width, resolution);
            var height = y + ResolutionHelper.ToPixelFromInches(rdc.Height, resolution);

            _path.AddRect(new SKRect(x, y, width, height));
        }

        private void AddArc(ArcDrawCommand adc, IResolution resolution)
        {
            var radius = ResolutionHelper.ToPixelFromInches(adc.Radius, resolution);
            var centerX = ResolutionHelper.ToPixelFromInches(adc.CenterX, resolution);
            var centerY = ResolutionHelper.ToPixelFromInches(adc.CenterY, resolution);
            var startAngle = adc.StartAngle;
            var endAngle = adc.EndAngle;
            // The arc's circle is described by its bounding square around the converted center.
            var rect = new SKRect(centerX - radius, centerY - radius, centerX + radius, centerY + radius);

            // Skia measures angles from the positive x axis, so the command's angles are shifted
            // by 90 degrees. StartAngle 0 and EndAngle 90 become a Skia start of 90 with a sweep
            // of 90. Passing false joins the arc to the current point with a line instead of
            // starting a new subpath.
            _path.ArcTo(rect, startAngle + 90, endAngle - startAngle, false);
        }

        private void AddLineTo(LineToDrawCommand ltdc, IResolution resolution)
        {
            var x = ResolutionHelper.ToPixelFromInches(ltdc.X, resolution);
            var y = ResolutionHelper.ToPixelFromInches(ltdc.Y, resolution);

            // Extends from the path's current point, so an earlier command must have set one.
            _path.LineTo(x, y);
        }

        private void AddLine(LineDrawCommand ldc, IResolution resolution)
        {
            var x1 = ResolutionHelper.ToPixelFromInches(ldc.X1, resolution);
            var y1 = ResolutionHelper.ToPixelFromInches(ldc.Y1, resolution);
            var x2 = ResolutionHelper.ToPixelFromInches(ldc.X2, resolution);
            var y2 = ResolutionHelper.ToPixelFromInches(ldc.Y2, resolution);

            // Starting a new subpath keeps the line from being joined to earlier geometry.
            _path.MoveTo(x1, y1);
            _path.LineTo(x2, y2);
        }
    }
}
