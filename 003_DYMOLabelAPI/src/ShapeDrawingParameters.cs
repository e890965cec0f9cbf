/*
 * Describes how to draw a simple shape and builds its SkiaSharp outline. The base keeps the line
 * brush, thickness, size and dash pattern, and this class adds the shape kind, fill brush,
 * antialiasing flag and a corner radius fixed at construction. GetPath maps the shape kind to a
 * new SKPath fitted to the bounds it is given, so the outline follows those bounds rather than the
 * stored Size. Clone rebuilds through the constructor that takes an explicit radius.
 */
using System;
using System.Linq;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI
{
    public class ShapeDrawingParameters : BaseShapeDrawingParameters, IDYMOCloneable
    {
        #region Construction
        public ShapeDrawingParameters(EShapeType shapeType, IDYMOBrush fillBrush, IDYMOBrush lineBrush, float lineThickness, DYMOSize size, EDashPattern dashPattern, float cornerRadius)
            : base(lineBrush, lineThickness, size, dashPattern)
        {
            this.ShapeType = shapeType;
            this.FillBrush = fillBrush;
            this.RoundedCornerRadius = cornerRadius;
            this.IsAntialiased = true;
        }
        /// <summary>
        /// Without an explicit radius, the radius is derived from Size, which the base constructor
        /// has already set by the time this body runs.
        /// </summary>
        public ShapeDrawingParameters(EShapeType shapeType, IDYMOBrush fillBrush, IDYMOBrush lineBrush, float lineThickness, DYMOSize size, EDashPattern dashPattern)
            : base(lineBrush, lineThickness, size, dashPattern)
        {
            this.ShapeType = shapeType;
            this.FillBrush = fillBrush;
            // The radius is 15% of the shorter side, so a 100 by 40 size gives 40 × 0.15 = 6.
            this.RoundedCornerRadius = this.CalculateCornerRadius();
            this.IsAntialiased = true;
        }

        /// <summary>
        /// The default look is a transparent fill with a 0.5 thick black solid line, and it goes
        /// through the derived radius constructor.
        /// </summary>
        public ShapeDrawingParameters(EShapeType shapeType, DYMOSize size)
            : this(shapeType, Brushes.Transparent, Brushes.Black, 0.5f, size, EDashPattern.SolidLine)
        {
        }
        #endregion

        #region Properties
        public IDYMOBrush FillBrush { get; set; }

        public EShapeType ShapeType { get; set; }

        public bool IsAntialiased { get; set; }

        public float RoundedCornerRadius { get; private set; }

        #endregion

        #region Functions
        /// <summary>
        /// Each call returns a new SKPath inside the given bounds; an unrecognised shape kind gives
        /// an empty path instead of failing.
        /// </summary>
        internal virtual SKPath GetPath(SKRect bounds)
        {
            switch (this.ShapeType)
            {
                case EShapeType.Rectangle:
                    // A rounded rectangle with radius 0 has square corners, so both rectangle
                    // kinds share one builder.
                    return GetRectanglePath(bounds, 0);
                case EShapeType.RoundedRectangle:
                    return GetRectanglePath(bounds, this.RoundedCornerRadius);
                case EShapeType.Ellipse:
                    return GetEllipsePath(bounds);
                case EShapeType.Triangle:
                    return GetTrianglePath(bounds);
                case EShapeType.RightTriangle:
                    return GetRightTrianglePath(bounds);
                case EShapeType.Diamond:
                    return GetDiamondPath(bounds);
                default:
                    return new SKPath();
            }
        }

        private SKPath GetRectanglePath(SKRect rect, float cornerRadius)
        {
            var path = new SKPath();
            path.AddRoundedRect(rect, cornerRadius, cornerRadius);
            return path;
        }

        private SKPath GetEllipsePath(SKRect rect)
        {
            var path = new SKPath();
            path.AddOval(rect);
            return path;
        }

        private SKPath GetTrianglePath(SKRect rect)
        {
            var path = new SKPath();
            // Apex at the top centre, with the base along the bottom edge.
            path.MoveTo(new SKPoint(rect.MidX, rect.Top));
            path.LineTo(new SKPoint(rect.Right, rect.Bottom));
            path.LineTo(new SKPoint(rect.Left, rect.Bottom));
            path.Close();
            return path;
        }

        private SKPath GetRightTrianglePath(SKRect rect)
        {
            var path = new SKPath();
            // Right angle at the bottom-left corner, with the hypotenuse running from the top-left
            // to the bottom-right.
            path.MoveTo(new SKPoint(rect.Left, rect.Top));
            path.LineTo(new SKPoint(rect.Right, rect.Bottom));
            path.LineTo(new SKPoint(rect.Left, rect.Bottom));
            path.Close();
            return path;
        }

        private SKPath GetDiamondPath(SKRect rect)
        {
            var path = new SKPath();
            // The four corners sit at the midpoints of the bounds' sides, starting on the left and
            // going clockwise.
            path.MoveTo(new SKPoint(rect.Left, rect.MidY));
            path.LineTo(new SKPoint(rect.MidX, rect.Top));
            path.LineTo(new SKPoint(rect.Right, rect.MidY));
            path.LineTo(new SKPoint(rect.MidX, rect.Bottom));
            path.Close();
            return path;
        }

        #endregion

        private float CalculateCornerRadius()
        {
            return (float)Math.Min(Size.Width, Size.Height) * 0.15f;
        }

        #region IDYMOCloneable Members

        /// <summary>
        /// Goes through the constructor with the current radius, and copies IsAntialiased.
        /// </summary>
        public object Clone()
        {
            // The stored radius is passed on so the clone keeps it as is and does not recompute it
            // from Size; the brushes are passed as the same references.
            ShapeDrawingParameters sdp = new ShapeDrawingParameters(ShapeType, FillBrush, LineBrush, LineThickness, Size, DashPattern, RoundedCornerRadius);
            sdp.IsAntialiased = IsAntialiased;
            return sdp;
        }

        #endregion
    }
}
