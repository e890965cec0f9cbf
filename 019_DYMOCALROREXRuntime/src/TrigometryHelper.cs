using System;
using System.Windows;

namespace DYMO.CALROREX.Runtime
{
	/// <summary>
	/// Helper for trigometry calculations and operations.
	/// </summary>
    public class TrigometryHelper
    {
        /// <summary>
        /// The inscribed circle's diameter is the shorter side of the rectangle.
        /// </summary>
        public static double DiameterFromRect(Rect rect)
        {
            return Math.Min(rect.Width, rect.Height);
        }

        /// <summary>
        /// Returns the Euclidean distance from center to A.
        /// </summary>
        public static double RadiusFromCenter(Point center, Point A)
        {
            double x = A.X - center.X;
            double y = A.Y - center.Y;
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// extracts center point from bounds.
        /// </summary>
        /// <param name="bounds">Rectangle that represents circle center bounds.</param>
        /// <returns>Point representing the cneter of the circle.</returns>
        public static Point CenterFromBounds(Rect bounds)
        {
            return new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
        }

		/// <summary>
		/// Finds the center from a given 3 points.
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <param name="C"></param>
		/// <returns></returns>
        public static Point CenterFromPoints(Point A, Point B, Point C)
        {
            double mac = (B.Y - A.Y) / (B.X - A.X);
            double mbc = (C.Y - B.Y) / (C.X - B.X);
            double x = (mac * mbc * (C.Y - A.Y) + mac * (B.X + C.X) - mbc * (A.X + B.X)) / (2 * (mac - mbc));
            double y = -1 / mac * (x - (A.X + B.X) / 2) + (A.Y + B.Y) / 2;
            return new Point(x, y);
        }

		/// <summary>
		/// Finds the point from center radius and angle.
		/// </summary>
		/// <param name="center">The center.</param>
		/// <param name="radius">The radius.</param>
		/// <param name="angle">The angle.</param>
		/// <returns></returns>
        public static Point PointFromCenterRadiusAndAngle(Point center, double radius, double angle, int direction)
        {
            double x = radius * Math.Sin(angle);
            double y = radius * Math.Cos(angle);
            if (direction == 0)
                return new Point(center.X - y, center.Y - x);
            else
                return new Point(center.X - y, center.Y + x);
        }

		/// <summary>
		/// Angles from points.
		/// </summary>
		/// <param name="Left">The left.</param>
		/// <param name="Right">The right.</param>
		/// <param name="C">The c.</param>
		/// <param name="dir">The dir.</param>
		/// <returns></returns>
        public static double AngleFromPoints(Point Left, Point Right, Point C, int dir)
        {
            double triSideA = (Right.X - Left.X) / 2;
            double triSideB = (dir == 0) ? C.Y - Left.Y : Left.Y - C.Y;            
            return (triSideB > 0) ? Math.Atan(triSideA / triSideB) * 2 : (Math.PI-Math.Atan(triSideA/Math.Abs(triSideB)))*2;
        }
    }

}
