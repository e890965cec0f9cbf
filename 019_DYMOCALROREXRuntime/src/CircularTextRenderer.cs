using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Draws each character of a measured string one at a time, rotated so it sits tangent to a
    /// circle around the measurement's center.
    /// </summary>
    public class CircularTextRenderer
    {
        private CircularTextMeasurement _ctm;
        private System.Windows.Media.Color _textColor;
        private CultureInfo _culture;
        private System.Windows.FlowDirection _flow;

        /// <summary>
        /// The bounds argument is not stored; placement comes only from the measurement's center
        /// and baseline radius.
        /// </summary>
        public CircularTextRenderer(CircularTextMeasurement ctm, System.Windows.Media.Color TextColor, Rect bounds, System.Windows.FlowDirection flow)
        {
            _ctm = ctm;
            _textColor = TextColor;
            // Glyphs are always shaped with en-US culture, whatever the label's own culture is.
            _culture = CultureInfo.GetCultureInfo("en-us");
            _flow = flow;
        }

        public void DrawCircularString(DrawingContext dc, double startAngle, int direction)
        {
            this.DrawCircularString(dc, _ctm.Center, startAngle, _ctm.BaselineRadius, direction);
        }

        /// <summary>
        /// Direction 0 walks clockwise with the text on the outer rim; any other value walks
        /// counter-clockwise along the inner rim. Angles are in degrees.
        /// </summary>
        public void DrawCircularString(DrawingContext dc, System.Windows.Point center, double angle, double radius, int direction)
        {
            CharMeasurement[] charMeasurements = _ctm.CharRecords;
            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(_textColor);

            if (direction == 0)
            {
                for (int i = 0;i < charMeasurements.Length; ++i)
                {
                    DrawCharacter(dc, charMeasurements[i], center, radius, angle, brush, 0);

                    // The step is only added between two characters, so the last one adds no
                    // trailing gap and an empty record array draws nothing.
                    if (i < charMeasurements.Length - 1)
                    {
                        angle += CalcStepAngle(radius, charMeasurements[i].Size.Width, charMeasurements[i + 1].Size.Width);
                    }
                }
            }
            else
            {
                for (int i = 0; i < charMeasurements.Length; ++i)
                {
                    DrawCharacter(dc, charMeasurements[i], center, radius, angle, brush, 1);

                    if (i < charMeasurements.Length - 1)
                    {
                        angle -= CalcStepAngle(radius, charMeasurements[i].Size.Width, charMeasurements[i+ 1].Size.Width);
                    }
                }
            }
        }

        private void DrawCharacter(DrawingContext dc, CharMeasurement cm, Point center, double radius, double angle, Brush brush, int direction)
        {
            // Each character gets its own FormattedText so it can carry its own rotation.
            string ch = new string(cm.Ch, 1);

            Point ptTrans = direction == 0 ? CalcLeftUpperTransformPoint(center, radius, angle, cm.Size) :
                CalcLeftUpperTransformPointInnerRim(center, radius, angle, cm.Size);

            // The rotation pivots on the character's upper-left corner, so the glyph turns in
            // place after the translation moves it there.
            RotateTransform r = new RotateTransform(angle, ptTrans.X, ptTrans.Y);
            TranslateTransform t = new TranslateTransform(ptTrans.X, ptTrans.Y); // left upper corner
            TransformGroup tg = new TransformGroup();
            tg.Children.Add(t);
            tg.Children.Add(r);
            dc.PushTransform(tg);
            FormattedText ft = new FormattedText(ch, _culture, FlowDirection.LeftToRight, _ctm.Font.Typeface, cm.Size.Height, brush);
            // For right-to-left flow each glyph is flipped horizontally within its own width, so
            // it stays inside the same box.
            if (_flow == FlowDirection.RightToLeft)
            {
                // Mirror image
                dc.PushTransform(new MatrixTransform(-1, 0, 0, 1, cm.Size.Width, 0));
                dc.DrawText(ft, cm.Origin);
                dc.Pop();
            }
            else
            {
                dc.DrawText(ft, cm.Origin);
            }
            // Pops the rotate and translate group; every push must be matched here or later
            // drawing inherits the transform.
            dc.Pop();
        }

        private Point CalcLeftUpperTransformPoint(Point center, double radius, double angle, Size chSize)
        {
            // chSize as bounding box of character measured horizonally
            double xSemiAxisSize = chSize.Width / 2.0;
            double ySemiAxisSize = chSize.Height + radius; // for boundind box of single letter
            // The corner is offset by half the glyph width from the radial line through the glyph
            // center; this is that offset angle in degrees.
            double a = Math.Atan2(xSemiAxisSize, ySemiAxisSize) / Math.PI * 180.0; // angle of bounding box diagonal from Y via the center of bounding box
            double r = Math.Sqrt(xSemiAxisSize * xSemiAxisSize + ySemiAxisSize * ySemiAxisSize); // the length of diagonal which is equal to text center distance from left upper text corner
            double transAngle = -a + angle; // left upper angle of bounding box in absolute coordinates system
            double x = r * Math.Sin(Math.PI * transAngle / 180); // coordinates of left upper corner of bounding box
            double y = r * Math.Cos(Math.PI * transAngle / 180);
            // Y is subtracted because screen Y grows downward, so angle 0 points straight up from
            // the center.
            return new Point(center.X + x, center.Y - y);
        }

        private Point CalcLeftUpperTransformPointInnerRim(Point center, double radius, double angle, Size chSize)
        {
            // chSize as bounding box of character measured horizonally
            double xSemiAxisSize = chSize.Width / 2.0;
            // On the inner rim the glyph height is not added, so its top edge rests on the
            // baseline radius.
            double ySemiAxisSize = radius; // for boundind box of single letter
            double a = Math.Atan2(xSemiAxisSize, ySemiAxisSize) / Math.PI * 180.0; // angle of bounding box diagonal from Y via the center of bounding box
            double r = Math.Sqrt(xSemiAxisSize * xSemiAxisSize + ySemiAxisSize * ySemiAxisSize); // the length of diagonal which is equal to text center distance from left upper text corner
            double transAngle = -a - angle; // left upper angle of bounding box in absolute coordinates system
            double x = r * Math.Sin(Math.PI * transAngle / 180); // coordinates of left upper corner of bounding box
            double y = r * Math.Cos(Math.PI * transAngle / 180);
            // Y is added here, mirroring the outer rim so the text runs the other way around the
            // circle.
            return new Point(center.X + x, center.Y + y);
        }

        /// <summary>
        /// The arc between two glyph centers is the half-width angle of each. For example, radius
        /// 100 and widths 20 and 20 give about 5.71 + 5.71 = 11.42 degrees.
        /// </summary>
        private double CalcStepAngle(double radius, double chLWidth, double chRWidth)
        {
            double angleL = Math.Atan2(chLWidth / 2.0, radius) / Math.PI * 180.0;
            double angleR = Math.Atan2(chRWidth / 2.0, radius) / Math.PI * 180.0;
            return angleL + angleR;
        }
    }
}
