/*
 * Extension methods that convert between points (72 per inch), inches and device pixels (DPI per
 * inch) for scalars, points, sizes and rectangles. Pixel conversions depend on the IResolution
 * passed in; the point/inch ones need none. Composite types convert each component separately, and
 * rectangles convert location and size independently.
 */
using DYMO.LabelAPI.Interfaces;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    public static class ResolutionHelper
    {
        #region Points
        public static float ToPixelFromPoint(this float points, IResolution resolution)
        {
            // 12 points at 300 DPI: 12 * 300 / 72 = 50 pixels.
            return points * resolution.DPI / 72f;
        }

        public static float ToPointFromPixel(this float pixel, IResolution resolution)
        {
            // 50 pixels at 300 DPI: 50 * 72 / 300 = 12 points. A DPI of zero divides by zero and,
            // in floating point, yields infinity or NaN instead of throwing.
            return pixel * 72f / resolution.DPI;
        }

        public static double ToPixelFromPoint(this double points, IResolution resolution)
        {
            // The double versions do the same arithmetic at double precision.
            return points * resolution.DPI / 72d;
        }

        public static double ToPointFromPixel(this double pixel, IResolution resolution)
        {
            return pixel * 72d / resolution.DPI;
        }

        public static DYMOSize ToPixelFromPoint(this DYMOSize points, IResolution resolution)
        {
            return new DYMOSize(points.Width.ToPixelFromPoint(resolution), points.Height.ToPixelFromPoint(resolution));
        }

        public static DYMOSize ToPointFromPixel(this DYMOSize pixels, IResolution resolution)
        {
            return new DYMOSize(pixels.Width.ToPointFromPixel(resolution), pixels.Height.ToPointFromPixel(resolution));
        }
        #endregion

        #region Pixels
        public static DYMOPoint ToPixelFromInches(this DYMOPoint pointInches, IResolution resolution)
        {
            // 2 inches at 300 DPI gives 600 pixels on each axis.
            return new DYMOPoint(pointInches.X * resolution.DPI, pointInches.Y * resolution.DPI);
        }

        public static DYMOPoint ToInchFromPixel( this DYMOPoint pointPixel, IResolution resolution)
        {
            return new DYMOPoint(pointPixel.X.ToInchFromPixel(resolution), pointPixel.Y.ToInchFromPixel(resolution));
        }

        public static DYMOSize ToPixelFromInches( this DYMOSize sizeInches, IResolution resolution)
        {
            return new DYMOSize(sizeInches.Width * resolution.DPI, sizeInches.Height * resolution.DPI);
        }

        public static DYMOPoint ToPointFromPixel(this DYMOPoint pointPixel, IResolution resolution)
        {
            return new DYMOPoint(pointPixel.X.ToPointFromPixel(resolution), pointPixel.Y.ToPointFromPixel(resolution));
        }

        public static DYMOPoint ToPointFromInch(this DYMOPoint pointInch)
        {
            // Scales both coordinates by 72, independent of any resolution.
            return pointInch * 72f;
        }

        public static DYMORect ToPixelFromInches(this DYMORect rectInches, IResolution resolution)
        {
            return new DYMORect(rectInches.Location.ToPixelFromInches(resolution), rectInches.Size.ToPixelFromInches(resolution));
        }

        public static DYMORect ToInchFromPixel(this DYMORect rectPixel, IResolution resolution)
        {
            // Location and size both go through the scalar pixel-to-inch method, so each component
            // is divided by DPI.
            return new DYMORect(rectPixel.Location.ToInchFromPixel(resolution), rectPixel.Size.ToInchesFromPixel(resolution));
        }

        public static DYMORect ToPointFromPixel(this DYMORect rectPixel, IResolution resolution)
        {
            return new DYMORect(rectPixel.Location.ToPointFromPixel(resolution), rectPixel.Size.ToPointFromPixel(resolution));
        }

        public static DYMOSize ToPointFromInches(this DYMOSize sizeInches)
        {
            // A 2 by 1 inch size becomes 144 by 72 points.
            return new DYMOSize(sizeInches.Width * 72f, sizeInches.Height * 72f);
        }

        public static DYMOSize ToInchesFromPoint(this DYMOSize sizePoints)
        {
            return new DYMOSize(sizePoints.Width / 72f, sizePoints.Height / 72f);
        }

        public static DYMOSize ToInchesFromPixel(this DYMOSize sizePixel, IResolution resolution)
        {
            return new DYMOSize(sizePixel.Width.ToInchFromPixel(resolution), sizePixel.Height.ToInchFromPixel(resolution));
        }
        #endregion


        #region Inches
        /// <summary>
        /// Helper method to convert measurement units
        /// </summary>
        /// <param name="inches"></param>
        /// <param name="resolution"></param>
        /// <returns></returns>
        public static float ToPixelFromInches(this float inches, IResolution resolution)
        {
            // Inches times DPI, left unrounded; e.g. 0.5 inch at 203 DPI gives 101.5 pixels.
            return inches * resolution.DPI;
        }

        public static float ToInchFromPixel(this float pixels, IResolution resolution)
        {
            // Inverse of ToPixelFromInches: 600 pixels at 300 DPI is 2 inches.
            return pixels / resolution.DPI;
        }
        #endregion
    }
}
