/*
 * Builds one SkiaSharp path from label shape elements given in inches, converting each coordinate
 * to pixels for the supplied resolution. AddElement picks the matching private method by the
 * element's type and does nothing for types it does not know. GetNativePath hands out the SKPath
 * itself, which SkiaDrawingContext.DrawLabelShapePath casts back and fills.
 */
namespace DYMO.LabelAPI
{
    using CrossPlatform.Common.ServiceLocator;
    using Interfaces;
    using SkiaSharp;

    [DYMOExport(typeof(IPath), false)]
    internal class SkiaPath : IPath
    {
        private SKPath _path;

        /// <summary>
        /// Initializes a new instance of the SkiaPath class
        /// </summary>
        public SkiaPath()
        {
            _path = new SKPath();
            // With even-odd filling, overlapping sub-paths cancel, e.g. a small rect added inside
            // a larger one leaves a hole.
            _path.FillType = SKPathFillType.EvenOdd;
        }

        /// <summary>
        /// The rounded-rectangle test comes before the plain rectangle test, so an element that is
        /// both is added as a rounded rectangle. Elements append to the same path in call order.
        /// </summary>
        public void AddElement(IPathElement element, IResolution resolution)
        {
            if (element is LineDrawCommand)
            {
                AddLine(element as LineDrawCommand, resolution);
            }
            else if (element is LineToDrawCommand)
            {
                AddLineTo(element as LineToDrawCommand, resolution);
            }
            else if (element is ArcDrawCommand)
            {
                AddArc(element as ArcDrawCommand, resolution);
            }
            else if (element is RoundRectangleDrawCommand)
            {
                AddRoundRect(element as RoundRectangleDrawCommand, resolution);
            }
            else if (element is RectangleDrawCommand)
            {
                AddRect(element as RectangleDrawCommand, resolution);
            }
        }

        /// <summary>
        /// Returns the live path object, so later AddElement calls change what the caller holds.
        /// </summary>
        public object GetNativePath()
        {
            return _path;
        }

        /// <summary>
        /// Adds a closed rounded rect from (x, y) to (x + width, y + height), with corner radii rx
        /// and ry converted to pixels like the coordinates.
        /// </summary>
        private void AddRoundRect(RoundRectangleDrawCommand rrdc, IResolution resolution)
        {
            var x = ResolutionHelper.ToPixelFromInches(rrdc.X, resolution);
            var y = ResolutionHelper.ToPixelFromInches(rrdc.Y, resolution);
            var x1 = x + ResolutionHelper.ToPixelFromInches(rrdc.Width, resolution);
            var y1 = y + ResolutionHelper.ToPixelFromInches(rrdc.Height, resolution);

            float rx = ResolutionHelper.ToPixelFromInches(rrdc.Rx, resolution);
            float ry = ResolutionHelper.ToPixelFromInches(rrdc.Ry, resolution);
            _path.AddRoundedRect(new SKRect(x, y, x1, y1), rx, ry);
        }

        private void AddRect(RectangleDrawCommand rdc, IResolution resolution)
        {
            var x = ResolutionHelper.ToPixelFromInches(rdc.X, resolution);
            var y = ResolutionHelper.ToPixelFromInches(rdc.Y, resolution);
            var width = ResolutionHelper.ToPixelFromInches(rdc.Width, resolution);
            var height = ResolutionHelper.ToPixelFromInches(rdc.Height, resolution);
            _path.AddRect(new SKRect(x, y, x + width, y + height));
        }

        /// <summary>
        /// Uses the square bounding the circle of radius r about (cx, cy). The sweep is the
        /// difference of the angles, e.g. start 0 and end 90 give ArcTo at 90 degrees with a 90
        /// degree sweep. With forceMoveTo false, Skia joins the arc to the current point with a
        /// straight segment.
        /// </summary>
        private void AddArc(ArcDrawCommand adc, IResolution resolution)
        {
            var r = ResolutionHelper.ToPixelFromInches(adc.Radius, resolution);
            var cx = ResolutionHelper.ToPixelFromInches(adc.CenterX, resolution);
            var cy = ResolutionHelper.ToPixelFromInches(adc.CenterY, resolution);
            var startAngle = adc.StartAngle;
            var endAngle = adc.EndAngle;

            // we need to adjust the angle +90 since SkiaSharp arc starts at 90 degrees as zero
            // using both start and sweep test pass and sweep must be sweep not end
            var rect = new SKRect(cx-r, cy-r, cx + r, cy + r);
            _path.ArcTo(rect, startAngle+90.0f, endAngle-startAngle, false);
        }

        /// <summary>
        /// Extends the current contour from its last point to (x, y).
        /// </summary>
        private void AddLineTo(LineToDrawCommand ltdc, IResolution resolution)
        {
            var x = ResolutionHelper.ToPixelFromInches(ltdc.X, resolution);
            var y = ResolutionHelper.ToPixelFromInches(ltdc.Y, resolution);
            _path.LineTo(x, y);
        }

        /// <summary>
        /// Starts a new contour at the first point and draws to the second, so a following LineTo
        /// continues from (x2, y2).
        /// </summary>
        private void AddLine(LineDrawCommand ldc, IResolution resolution)
        {
            var x1 = ResolutionHelper.ToPixelFromInches(ldc.X1, resolution);
            var y1 = ResolutionHelper.ToPixelFromInches(ldc.Y1, resolution);
            var x2 = ResolutionHelper.ToPixelFromInches(ldc.X2, resolution);
            var y2 = ResolutionHelper.ToPixelFromInches(ldc.Y2, resolution);
            _path.MoveTo(x1, y1);
            _path.LineTo(x2, y2);
        }
    }
}
