/*
 * Extension methods that convert the label API's color and brush types into WPF colors, brushes
 * and pens and back, mapping channel fractions from 0 to 1 onto bytes from 0 to 255.
 */
using System;
using System.Windows.Media;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Windows
{
    public static class ColorConverter
    {
        public static SolidColorBrush SolidColorBrush(this DYMOColor color)
        {
            SolidColorBrush b = null;
            // A color equal to System.Drawing.Color.Empty gives no brush, and Pen then receives a
            // null brush.
            if (color.Equals(System.Drawing.Color.Empty))
            {
                b = null;
            }
            else
            {
                b = new SolidColorBrush(color.NativeColor());
            }
            return b;
        }
		public static DYMOColor ToDYMOColor(this Color color)
		{
			// Each byte channel is divided by 255; the constructor receives alpha first, then the
			// R, G and B fractions in that order.
			float a = (float)color.R / 255;
			float r = (float)color.G / 255;
			float g = (float)color.B / 255;
			return new DYMOColor((float)color.A / 255, a, r, g);
		}
		public static Color NativeColor(this DYMOColor dColor)
        {
            // A null color becomes transparent instead of failing.
            if (dColor == null)
                return Colors.Transparent;
            else
            {
				// Casting truncates, so 0.5 becomes 127, not 128.
				return new Color()
				{
					A = (byte)(dColor.A * 255),
					B = (byte)(dColor.B * 255),
					G = (byte)(dColor.G * 255),
					R = (byte)(dColor.R * 255)
				};
            }
        }
		public static Pen Pen(this DYMOColor color, double thickness)
		{
			return new Pen(SolidColorBrush(color), thickness);
		}

		public static Brush AsBrush(this DYMOColor color)
		{
			byte alpha = (byte)(color.A * 255);
			byte red = (byte)(color.R * 255);
			byte green = (byte)(color.G * 255);
			byte blue = (byte)(color.B * 255);

			return new SolidColorBrush(Color.FromArgb(alpha, red, green, blue));
		}
		public static Brush AsBrush(this IDYMOBrush brush)
		{
			Brush resultBrush = null;
			// Only solid and linear gradient brushes are converted; any other brush yields null.
			if (brush is DYMOSolidColorBrush)
			{
				resultBrush = new SolidColorBrush((brush as DYMOSolidColorBrush).Color.NativeColor());
			}
			else if (brush is DYMOLinearGradientBrush)
			{
				var dymoGradientBrush = brush as DYMOLinearGradientBrush;
				GradientStopCollection stops = new GradientStopCollection();
				var dymoStops = dymoGradientBrush.GradientStops;
				foreach (var dymoStop in dymoStops)
				{
					// Stops keep their offsets; start and end points go through PointConverter.
					stops.Add(new GradientStop(dymoStop.Color.NativeColor(), dymoStop.Offset));
				}
				resultBrush = new LinearGradientBrush(stops)
				{
					StartPoint = dymoGradientBrush.StartPoint.Point(),
					EndPoint = dymoGradientBrush.EndPoint.Point()
				};
			}
			return resultBrush;
		}
	}
}
