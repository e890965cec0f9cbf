/*
 * Measures each character of a string on its own and fits the widths around a full circle or along
 * an arc by shrinking them. The constructor measures every char with WPF FormattedText at a fixed
 * culture, then reverses the order for right-to-left flow unless a char falls in the listed
 * ranges. A caller then runs one of the FitCircularTextToAngle overloads, which scale every size
 * down by 1% per pass until the summed angle fits. After that, CharRecords, Center and
 * BaselineRadius describe where the glyphs go. InnerRadius comes from the bounds and the tallest
 * char, so it grows as the chars shrink.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Globalization;

namespace DYMO.CALROREX.Runtime
{
	/// <summary>
	/// Represents a char and its measure.
	/// </summary>
    public struct CharMeasurement
    {
        /// <summary>
        /// Only the size changes after construction, through ScaleCharProportionaly; the char and
        /// origin stay fixed.
        /// </summary>
        char _ch;
        Point _origin;
        Size _size;

		public CharMeasurement(char ch, Point origin, Size size)
        {
            _ch = ch;
            _size = size;
            _origin = origin;
        }

		/// <summary>
		/// Gets a char.
		/// </summary>
        public char Ch
        {
            get { return _ch; }
        }

		/// <summary>
		/// Gets a char size.
		/// </summary>
        public Size Size
        {
            get { return _size; }
        }
		/// <summary>
		/// Gets a char origin.
		/// </summary>
        public Point Origin
        {
            get { return _origin; }
        }		

		/// <summary>
		/// Scales the char proportionally.
		/// </summary>
		/// <param name="scale">The scale.</param>
        public void ScaleCharProportionaly(double scale)
        {
            // The origin is not scaled. CharMeasurement is a struct, so this must be called on an
            // array element in place (as the fitting loops do); calling it on a copy such as a
            // foreach variable would change only the copy.
            _size = new Size(_size.Width * scale, _size.Height * scale);
        }
    }

	/// <summary>
	/// Represents a circular text measure.
	/// </summary>
    public class CircularTextMeasurement
    {
        /// <summary>
        /// One entry per UTF-16 char, in drawing order. RevertCharactersOrder replaces the whole
        /// array, and the fitting loops change its sizes in place.
        /// </summary>
        private CharMeasurement[] _charRecords;
        private FontInfo _font;
        private Rect _bounds;
        private CultureInfo _culture;
        private double _scale = 1.0;

		public CircularTextMeasurement(string text, FontInfo font, Rect bounds, FlowDirection flow)
        {
            _font = font;
            _bounds = bounds;
            _culture = CultureInfo.GetCultureInfo("en-us");
            // ToCharArray is called on text, so text must not be null; an empty string gives an
            // empty array.
            this._charRecords = MeasureCharacters(text,font);


            // Reversal runs after measuring, so each record keeps its own char and size and only
            // the sequence changes.
            if (flow == FlowDirection.RightToLeft)
            {
                RevertCharactersOrder();
            }

		}

		/// <summary>
		/// Gets the font information.
		/// </summary>
        public FontInfo Font
        {
            get { return _font; }
        }

		/// <summary>
		/// Gets the chars maximum height.
		/// </summary>
		/// <returns></returns>
        public double GetCharsMaxHeight()
        {
            // A null array and an empty array both give 0.
            if (_charRecords == null)
                return 0;
            double maxHeight = 0;
            foreach (CharMeasurement cm in this._charRecords)
            {
                maxHeight = Math.Max(maxHeight, cm.Size.Height);
            }
            return maxHeight;
        }
        /// <summary>
        /// point that represents center of circle we render chars on/in.
        /// </summary>
        public Point Center
        {
            get
            {
                // For bounds (10,20,100,60) this gives (60,50).
                return new Point(_bounds.X + _bounds.Width / 2, _bounds.Y + _bounds.Height / 2);
            }
        }
        /// <summary>
        /// radius if the baseline (middle) of the cahracters represnting the text.
        /// </summary>
        public double BaselineRadius
        {
            get 
            {                 
                return InnerRadius;
            }
        }

        /// <summary>
        /// array of char measurements. 
        /// order of the array depends on align flow.
        /// </summary>
        public CharMeasurement[] CharRecords
        {
            get { return this._charRecords; }
        }

		/// <summary>
		/// Retrieves the circular text total angle.
		/// </summary>
		/// <param name="radius">The radius.</param>
		/// <param name="excludeFirst">if set to <c>true</c> [exclude first character form calculation].</param>
		/// <returns></returns>
		public double MeasureCharactersTheta(double radius, bool excludeFirst)
        {
            // Each char adds width/radius radians, its arc length seen from the centre: width 10
            // at radius 50 adds 0.2. With excludeFirst, index 0 is skipped.
            double chsTotalAngle = 0;
            for (int i = 0; i < this._charRecords.Length; i++)
            {
                if (!excludeFirst || i != 0)
                    chsTotalAngle += (this._charRecords[i].Size.Width / radius);
            }
            // Multiplying by 180/π turns the radian sum into degrees.
            return chsTotalAngle * 57.29577951308232;
        }        
        

		/// <summary>
		/// Fits circular text to 360 degrees. 
		/// </summary>
		public void FitCircularTextToAngle()
		{			
			// InnerRadius is read again after every pass, because smaller chars lower the max
			// height and so enlarge the radius.
			double radius = InnerRadius;			
			double chsTotalAngle = TestCircular360Fit(radius);
			
			// A positive result means the chars span more than 2π, so all of them shrink by 1% and
			// the test runs again.
			while (chsTotalAngle >0) 
			{
				for (int i = 0; i < this._charRecords.Length; i++)
					this._charRecords[i].ScaleCharProportionaly ( 0.99); 
				
				chsTotalAngle = TestCircular360Fit(InnerRadius);
			}
		}

		/// <summary>
		/// Fits circular text to arc angle provided. 
		/// </summary>
		/// <param name="center"></param>
		/// <param name="outerRadius"></param>
		/// <param name="arcAngle">In radians</param>
		public void FitCircularTextToAngle(Point center, double outerRadius, double arcAngle, int dir)
		{			
			// Chars sit between this radius and outerRadius, so the ring is as thick as the
			// tallest char.
			double radius = outerRadius-GetCharsMaxHeight();			
			double charsTotalAngle = this.MeasureCharactersThetaRadians(radius);
            // The half angle is passed because the text is centred on the arc, so its leftmost end
            // lies half the sweep from the middle.
            bool leftMostCharInBounds = IsLeftMostCharInBounds(center, radius, outerRadius, charsTotalAngle/2, dir);
            int radiusScalePass = 0;
			// Shrinking continues until the sweep fits within arcAngle and both ends of the
			// leftmost char lie inside _bounds.
			while (charsTotalAngle > arcAngle || !leftMostCharInBounds) 
			{
				for (int i = 0; i < this._charRecords.Length; i++)
					this._charRecords[i].ScaleCharProportionaly ( 0.99); 
				
				radius = outerRadius-GetCharsMaxHeight();			
				charsTotalAngle = MeasureCharactersThetaRadians(radius);
                // A NaN sweep ends fitting at once and keeps the current sizes.
                if (double.IsNaN(charsTotalAngle))
                    return;
                leftMostCharInBounds = IsLeftMostCharInBounds(center, radius, outerRadius, charsTotalAngle/2, dir);
			    radiusScalePass++;
            } 
        }

        /// <summary>
        /// Any char in one of the ranges sets the flag, and the scan breaks at the first match. The
        /// result only decides whether right-to-left text keeps its order.
        /// </summary>
        private bool IsArabicOrHebrewCharacters()
        {
            bool isArabicOrHebrewCharacters = false;
            foreach (CharMeasurement chRec in this._charRecords)
            {
                // Each char is read as its own code unit, so a surrogate half falls outside every range.
                int c = chRec.Ch;

                if (c >= 0x0590 && c <= 0x05FF) { isArabicOrHebrewCharacters = true; }
                if (c >= 0x0600 && c <= 0x06FF) { isArabicOrHebrewCharacters = true; }
                if (c >= 0x0750 && c <= 0x077F) { isArabicOrHebrewCharacters = true; }
                if (c >= 0x0700 && c <= 0x074F) { isArabicOrHebrewCharacters = true; }
                if (c >= 0x0780 && c <= 0x07BF) { isArabicOrHebrewCharacters = true; }
                if (c >= 0xFB00 && c <= 0xFB4F) { isArabicOrHebrewCharacters = true; }
                if (c >= 0xFB50 && c <= 0xFC3F) { isArabicOrHebrewCharacters = true; }
                if (c >= 0xFE70 && c <= 0xFEFF) { isArabicOrHebrewCharacters = true; }

                if (isArabicOrHebrewCharacters)
                {
                    break;
                }
            }

            return isArabicOrHebrewCharacters;
        }

        private void RevertCharactersOrder()
        {
            if (this._charRecords == null || this._charRecords.Length == 0)
                return;

            // Text with any char in those ranges keeps its measured order even for right-to-left
            // flow.
            if (IsArabicOrHebrewCharacters())
            {
                return;
            }

            CharMeasurement[] revertedCharsOrder = new CharMeasurement[this._charRecords.Length];
            for (int i = this._charRecords.Length - 1; i >= 0; i--)
            {
                // Index i moves to Length-1-i, so "ABC" becomes C, B, A.
                revertedCharsOrder[this._charRecords.Length - 1 - i] = this._charRecords[i];
            }

            this._charRecords = revertedCharsOrder;
        }

        private bool IsLeftMostCharInBounds(Point center, double radius, double outerRadius, double angle, int dir)
        {
            // With π/2 minus the half sweep, the helper's sine and cosine swap. The point lands at
            // the half sweep left of the vertical through the centre: above the centre for dir 0,
            // below it for dir 1.
            double angle270degOffset = Math.PI / 2 - angle;
            Point leftInnerPoint = TrigometryHelper.PointFromCenterRadiusAndAngle(center, radius, angle270degOffset, dir);
            Point leftOuterPoint = TrigometryHelper.PointFromCenterRadiusAndAngle(center, outerRadius, angle270degOffset, dir);

            // The inner and outer corners of the leftmost slot must both be inside; the right end
            // is not tested.
            if (_bounds.Contains(leftInnerPoint)
                && 
                _bounds.Contains(leftOuterPoint)
                )
            {
                return true;
            }
                
            return false;
        }

        private double InnerRadius
        {
            get
            {
                // Half of the smaller side minus the tallest char: bounds 100×80 with a max height
                // of 16 give 40 − 16 = 24. This can go negative for tall chars in small bounds.
                double diameter = TrigometryHelper.DiameterFromRect(_bounds);
                return diameter / 2 - GetCharsMaxHeight();
            }
        }

		private double MeasureCharactersThetaRadians(double radius)
        {
            double alfa = 0;
            if (this._charRecords == null) return 0;
            for (int i = 0; i < this._charRecords.Length; i++)
            {                
                // Each char takes twice the angle of its half width seen at this radius: width 10
                // at radius 50 gives about 0.1993 rad. This is slightly less than the width/radius
                // used by MeasureCharactersTheta.
                double a = Math.Atan2(this._charRecords[i].Size.Width / 2, radius);                
                alfa += a * 2;
            }
            return alfa;
        }

		private double TestCircular360Fit(double radius)
		{           
			// Returns the excess over a full turn; it is zero or negative once the chars fit.
			double chsTotalAngle = MeasureCharactersThetaRadians(radius);
            if (chsTotalAngle > 2 * Math.PI)
			    _scale = 2 * Math.PI / chsTotalAngle;
            else 
                _scale = 1;
			return chsTotalAngle - 2 * Math.PI;
		}

        private CharMeasurement[] MeasureCharacters(string text, FontInfo font)
        {
            // Each char is measured alone, so widths ignore neighbouring chars, and a surrogate
            // pair becomes two records.
            char[] aChs = text.ToCharArray();
            CharMeasurement[] cms = new CharMeasurement[aChs.Length];
            for (int i = 0; i < aChs.Length; i++)
                        cms[i] = GetCharNaturalSize(aChs[i], font);
            return cms;                    
        }

        private CharMeasurement GetCharNaturalSize(char ch, FontInfo font)
        {
            String st = new string(ch, 1);
            // Point size is turned into WPF units at 96 per inch: 12 pt becomes 16.
            FormattedText t = new FormattedText(st, this._culture,FlowDirection.LeftToRight,
                                           font.Typeface, font.SizeInPoints * 96d / 72d, new SolidColorBrush(Colors.Black));
            // A zero Width, as FormattedText reports for a space, falls back to the width that
            // includes trailing whitespace, so spaces still take room on the circle.
            Size sz = new System.Windows.Size(t.Width == 0 ? t.WidthIncludingTrailingWhitespace : t.Width, t.Height);
            // The origin is always (0,0), so the renderer's transforms alone place each glyph.
            return new CharMeasurement(ch,new Point(0,0), sz) ;
        }
    }

}
