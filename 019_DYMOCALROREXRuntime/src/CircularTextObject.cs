/*
 * A label object that draws one line of text around a full circle or along a top or bottom arc.
 * Text from any source goes through AssignText, which joins its lines into one. The fields
 * round-trip through XmlComposer and XmlRetriever under the tag constants. RenderOnePart picks a
 * drawing path by Mode, builds a CircularTextMeasurement for the bounds, fits the char sizes to
 * the circle or arc, and hands the result to CircularTextRenderer. GetContentSize repeats the same
 * geometry on capped default bounds to report a content size.
 */
using DYMO.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

namespace DYMO.CALROREX.Runtime
{    
    [SerializationName("CircularTextObject")]
    public class CircularTextObject : LabelObject, IEquatable<CircularTextObject>
	{
		/// <summary>
		/// Each tag serves both as the XML element name in Serialize and the XML constructor, and
		/// as the property name raised by OnPropertyChanged.
		/// </summary>
		private const string TextTag = "Text";
		private const string FontTag = "Font";
		private const string StartAngleTag = "StartAngle";
		private const string ModeTag = "Mode";
		private const string CircleAlignmentTag = "CircleAlignment";
		private const string TextAlignmentTag = "TextAlignment";
		private const string VerticalAlignmentTag = "VerticalAlignment";
        private const string MirroredTag = "Mirrored";

        /// <summary>
        /// Mode selects the drawing path and the default-size rule. CircleTextAlignment is read
        /// only by CalcStartAngle, so it matters only in CircularText mode.
        /// </summary>
        public enum DysplayMode { ArcTextTop, ArcTextBottom, CircularText }
        public enum CircleTextAlignment { CenterAtTop, CenterAtBottom, StartAngle }

		/// <summary>
		/// maaximum desired width of circular text bounds
		/// </summary>
		private const Double MAX_WIDTH_CIRCULAR_TEXT = 96.0;
		/// <summary>
		/// maximum desired height of Circular text bounds
		/// </summary>
		private const Double MAX_HEIGHT_CIRCULAR_TEXT = 96.0;

		/// <summary>
		/// maaximum desired width of arced text bounds
		/// </summary>
		private const Double MAX_WIDTH_ARCED_TEXT = 288.0;
		/// <summary>
		/// maximum desired height of arced text bounds
		/// </summary>
		private const Double MAX_HEIGHT_ARCED_TEXT = 96.0;

		/// <summary>
		/// Mii desired for width of text bounds
		/// </summary>
		private const Double MIN_WIDTH = 3;
		/// <summary>
		/// Minimum desired height of text bouonds.
		/// </summary>
		private const Double MIN_HEIGHT = 3;


		private FontInfo _font;
		/// <summary>
		/// Used only when CircleAlignment is StartAngle in CircularText mode. It goes to the
		/// renderer as given, and the renderer treats angles as degrees.
		/// </summary>
		private float _startAngle;
		private CircleTextAlignment _circleAlignment;
        private TextAlignment _textAlignment;
        private TextVerticalAlignment _vertAlignment;
		/// <summary>
		/// Always held as the single-line output of ConvertMultilineIntoSingleLineString.
		/// </summary>
		private String _text = string.Empty;

        private DysplayMode _mode = DysplayMode.CircularText;
		
		/// <summary>
		/// Needed for xml desserialization.
		/// </summary>
		private CircularTextObject() : base(string.Empty) {}

		/// <summary>
		/// StartAngle, CircleAlignment and both alignments keep their default values.
		/// </summary>
		public CircularTextObject(string name, string text, FontInfo font) : base (name)
		{
			_font = font;
			AssignText(text);
		}
		
		public CircularTextObject(string name, string text, FontInfo font,
			DysplayMode mode, CircleTextAlignment circleAlignment, float startAngle)
            : base (name)
		{
			_font = font;
			AssignText(text);
			_startAngle = startAngle;
            _mode = mode;
			_circleAlignment = circleAlignment;
		}
		
		public CircularTextObject(string name, string text, FontInfo font,
			DysplayMode mode, CircleTextAlignment circleAlignment, float startAngle,
			TextAlignment textAlignment, TextVerticalAlignment vertAlignment)
			: base(name)
		{	
			_font = font;
			AssignText(text);
			_startAngle = startAngle;
			_mode = mode;
			_circleAlignment = circleAlignment;
			_textAlignment = textAlignment;
			_vertAlignment = vertAlignment;
		}

		/// <summary>
		/// Text read from XML also goes through AssignText, so stored line breaks are joined into
		/// one line on load.
		/// </summary>
		public CircularTextObject(XmlRetriever xmlRetriever) : base(xmlRetriever)
		{
			AssignText(xmlRetriever.AsString(TextTag));
			_font = xmlRetriever.AsFontInfo(FontTag);
			_startAngle = xmlRetriever.AsFloat(StartAngleTag);
			_mode = xmlRetriever.AsEnum<DysplayMode>(ModeTag);
			_circleAlignment = xmlRetriever.AsEnum<CircleTextAlignment>(CircleAlignmentTag);
			_textAlignment = xmlRetriever.AsEnum<TextAlignment>(TextAlignmentTag);
			_vertAlignment = xmlRetriever.AsEnum<TextVerticalAlignment>(VerticalAlignmentTag);
		}

		/// <summary>
		/// Base fields are written first; enums are written by name, which the AsEnum reads in the
		/// XML constructor take back.
		/// </summary>
		public override void Serialize(XmlComposer xmlComposer)
		{
			base.Serialize(xmlComposer);

			xmlComposer.Add(TextTag, _text);
			xmlComposer.Add(FontTag, _font);
			xmlComposer.Add(StartAngleTag, _startAngle);
			xmlComposer.Add(ModeTag, _mode.ToString());
			xmlComposer.Add(CircleAlignmentTag, _circleAlignment.ToString());
			xmlComposer.Add(TextAlignmentTag, _textAlignment.ToString());
            xmlComposer.Add(VerticalAlignmentTag, _vertAlignment.ToString());
		}
        
        
        /// <summary>
        /// The XmlElement orders fix the element sequence for XmlSerializer: Text, Font,
        /// StartAngle, Mode, CircleAlignment, TextAlignment, VerticalAlignment.
        /// </summary>
        [XmlElement(Order = 1)]
		public FontInfo Font
		{
			set
			{
                _font = value; OnPropertyChanged(FontTag);
			}
			get
			{
				return _font;
			}
		}

        [XmlElement(Order = 0)]
		public string Text
		{
			set
			{
                // Flattening happens before the change notice, so listeners see the single-line
                // text.
                AssignText(value); OnPropertyChanged(TextTag);
			}
			get
			{
				return _text;
			}
		}

        [XmlElement(Order = 2)]
		public float StartAngle
		{
			set
			{
				_startAngle = value; OnPropertyChanged(StartAngleTag);
			}
			get
			{
				return _startAngle;
			}
		}

        [XmlElement(Order = 3)]
		public DysplayMode Mode
		{
			set
			{
				_mode = value;
				OnPropertyChanged(ModeTag);
			}
			get { return _mode; }
		}

        [XmlElement(Order = 4)]
		public CircleTextAlignment CircleAlignment
		{
			set
			{
				_circleAlignment = value;
				OnPropertyChanged(CircleAlignmentTag);
			}
			get { return _circleAlignment; }
		}

        [XmlElement(Order = 5)]
		public TextAlignment TextAlignment
		{
			set
			{
				_textAlignment = value;
				OnPropertyChanged(TextAlignmentTag);
			}
			get { return _textAlignment; }
		}

        [XmlElement(Order = 6)]
		public TextVerticalAlignment VerticalAlignment
		{
			set
			{
				_vertAlignment = value;
				OnPropertyChanged(VerticalAlignmentTag);
			}
			get { return _vertAlignment; }
		}

        /// <summary>
        /// StartAngle is not among the compared fields, so two objects that differ only in it
        /// compare equal here if EqualsBase agrees.
        /// </summary>
        public bool Equals(CircularTextObject other)
        {
            if (other == null)
            {
                return false;
            }

            if (other.Text != this.Text
                || !other.Font.Equals(this.Font)
                || other.Mode != this.Mode
                || other.CircleAlignment != this.CircleAlignment
                || other.TextAlignment != this.TextAlignment
                || other.VerticalAlignment != this.VerticalAlignment)
            {                
                return false;
            }
            return this.EqualsBase(other);
        }

		protected override LabelObject CloneWidget()
		{
			// Text is already single-line, so passing it through the constructor's AssignText
			// again leaves it unchanged; the two alignments have no constructor slot here and are
			// copied directly.
			CircularTextObject labelObject = new CircularTextObject(Name,
				Text, Font, _mode,
				_circleAlignment, _startAngle);

			labelObject._textAlignment = _textAlignment;
			labelObject._vertAlignment = _vertAlignment;

			return labelObject;
		}

		public override void RenderOnePart(RenderParams renderParams)
		{	
			// Empty text, including text that was only whitespace or line breaks before
			// flattening, draws nothing.
			if (string.IsNullOrEmpty(this._text))
				return;

			Rect bounds = renderParams.Bounds;

			// Bounds narrower or shorter than 3 draw nothing.
			if (bounds.Width < MIN_WIDTH || bounds.Height <MIN_HEIGHT)
				return;

			FontInfo renderFont = this._font;
			Color txtColor = this.ForegroundColor;
			DrawingContext drawingContext = renderParams.RenderDrawingContext;
            if (this._mode == DysplayMode.CircularText)
            {
				// The circle needs a square, so its side is the smaller bound, centred in the
				// bounds. For bounds (0,0,200,100) this gives (50,0,100,100).
				Double diameter = TrigometryHelper.DiameterFromRect(bounds);
				Rect newBounds = new Rect(
					(bounds.X + (bounds.Width / 2) - (diameter / 2)),
					(bounds.Y + (bounds.Height / 2) - (diameter / 2)),
					diameter, diameter);

				#region Alingnment

				// Alignment only moves the square when it is smaller than the bounds along that
				// axis. In the example, Left sets X to 0 and Right sets X to 100, while the
				// vertical settings change nothing because the heights are equal.
				if (_textAlignment == TextAlignment.Left	
					&& newBounds.Width < bounds.Width)
					newBounds.X = bounds.X;

				if (_textAlignment == TextAlignment.Right
					&& newBounds.Width < bounds.Width)
					newBounds.X = bounds.Right - newBounds.Width;

				if (_vertAlignment == TextVerticalAlignment.Top
					&& newBounds.Height < bounds.Height)
					newBounds.Y = bounds.Top;

				if (_vertAlignment == TextVerticalAlignment.Bottom
					&& newBounds.Height < bounds.Height)
					newBounds.Y = bounds.Bottom - newBounds.Height;

				#endregion

                DrawCircularTextInternal(drawingContext, _text, renderFont, 
					txtColor, newBounds, renderParams.FlowDirection);
                return;
            }
			if (this._mode == DysplayMode.ArcTextTop)
            {                
                // Arc modes use the whole bounds rather than a square, since the arc spans the
                // full width.
                DrawTopArcText(drawingContext, _text, renderFont, txtColor,bounds, 
					renderParams.FlowDirection);
                return;
            }
            if (this._mode == DysplayMode.ArcTextBottom)
            {
                DrawBottomArcText(drawingContext, _text, renderFont, txtColor,bounds, 
					renderParams.FlowDirection);
                return;
            }            
        }

        /// <summary>
        /// NaN means no limit was given, so the cap itself is used; otherwise the smaller value
        /// wins, so 50 with a limit of 96 stays 50.
        /// </summary>
        double CalcDefaultValue(double value, double limit)
        {
            if(!Double.IsNaN(value))
                return Math.Min(value, limit);
            return limit;
        }

        /// <summary>
        /// Gets the default Size
        /// </summary>
        /// <param name="maxSize">Max Size</param>
        /// <returns>The desired default Size</returns>
        private Size GetDefaultSize(Size maxSize)
        {
            // The circular default width is taken from the available height and the height from
            // the available width, each capped at 96.
            if(_mode == DysplayMode.CircularText)
                return new Size(CalcDefaultValue(maxSize.Height, MAX_WIDTH_CIRCULAR_TEXT),
                   CalcDefaultValue(maxSize.Width, MAX_HEIGHT_CIRCULAR_TEXT));
            else
            {
                if (!double.IsNaN(maxSize.Width) && !double.IsNaN(maxSize.Height))
                {
                    // A wide area gives an arc up to three times as wide as it is tall: 300×50
                    // gives 150×50. Otherwise both sides come from the width, capped at 96.
                    if (maxSize.Width > maxSize.Height)
                        return new Size(CalcDefaultValue(maxSize.Height * 3, MAX_WIDTH_ARCED_TEXT),
                                        CalcDefaultValue(maxSize.Height, MAX_HEIGHT_CIRCULAR_TEXT));
                    else
                        return new Size(CalcDefaultValue(maxSize.Width, MAX_HEIGHT_CIRCULAR_TEXT),
                                        CalcDefaultValue(maxSize.Width, MAX_WIDTH_CIRCULAR_TEXT));
                }
                else
                {
                    // If either dimension is unknown, the full 288×96 arc default is used.
                    return new Size(MAX_WIDTH_ARCED_TEXT, MAX_HEIGHT_CIRCULAR_TEXT);
                }
            }
        }

		public override Size GetContentSize(RenderParams renderParams)
		{
			// The bounds keep the requested location but take the capped default size, so the
			// result never exceeds those defaults.
			Rect bounds = new Rect(renderParams.Bounds.Location, 
				GetDefaultSize(renderParams.Bounds.Size));
			Size minSize; 

			if (bounds.Width < MIN_WIDTH || bounds.Height < MIN_HEIGHT)
			{
				// Default bounds under 3 on either side are raised to 3 without measuring the
				// text.
				minSize = new Size(
					Math.Max(MIN_WIDTH, bounds.Width),
					Math.Max(MIN_HEIGHT, bounds.Height));
			}
			else if(!string.IsNullOrEmpty(this._text))
			{
				// Left-to-right flow is used because reversing the order does not change any width
				// or height.
				CircularTextMeasurement ctm = new CircularTextMeasurement(_text, _font, 
					bounds, FlowDirection.LeftToRight);
				Rect txtBounds = new Rect();

                if (this._mode == DysplayMode.CircularText)
                {
                    #region CircularTextMode
                    // This is the same centred square that RenderOnePart draws into.
                    Double diameter = TrigometryHelper.DiameterFromRect(bounds);
                    txtBounds = new Rect(
						(bounds.X + (bounds.Width / 2) - (diameter / 2)),
                        (bounds.Y + (bounds.Height / 2) - (diameter / 2)),
                        diameter, diameter);
                    #endregion
                }
                else if (this._mode == DysplayMode.ArcTextTop)
                {
					#region ArcTextTopMode
					// The circle passes through the bottom corners and the top middle, as in
					// DrawTopArcText; the points at the half sweep give the text's outer width and
					// how far the inner edge reaches down.
					Point center = TrigometryHelper.CenterFromPoints(
                        new Point(bounds.X, bounds.Bottom),
                        new Point(bounds.X + bounds.Width / 2, bounds.Top),
                        new Point(bounds.Right, bounds.Bottom));
                    double radius = TrigometryHelper.RadiusFromCenter(center, new Point(bounds.Right, bounds.Bottom));
                    double radiusBase = radius - ctm.GetCharsMaxHeight();
                    double halfSectorAngle = ctm.MeasureCharactersTheta(radiusBase, false) / 2;
                    Point p1 = TrigometryHelper.PointFromCenterRadiusAndAngle(center, radiusBase, 90 - halfSectorAngle, 0);
                    Point p2 = TrigometryHelper.PointFromCenterRadiusAndAngle(center, radius, 90 - halfSectorAngle, 0);
                    // The box is centred horizontally, starts at the top of the bounds, is twice
                    // the horizontal offset of the outer point wide, and reaches down to the inner
                    // point.
                    txtBounds = new Rect(bounds.X + (bounds.Width / 2 - (center.X - p2.X)),
							bounds.Y, Math.Abs(center.X - p2.X) * 2, Math.Abs(p1.Y - bounds.Y));
					#endregion
                }
                else if (this._mode == DysplayMode.ArcTextBottom)
                {
					#region ArcTextBottomMode
                    // This mirrors the top case: the circle passes through the top corners and the
                    // bottom middle, and the box is anchored to the bottom of the bounds.
                    Point center = TrigometryHelper.CenterFromPoints(
                        new Point(bounds.X, bounds.Y),
                        new Point(bounds.X + bounds.Width / 2, bounds.Bottom),
                        new Point(bounds.Right, bounds.Y));
                    double radius = TrigometryHelper.RadiusFromCenter(center, new Point(bounds.X, bounds.Y));
                    double radiusBase = radius - ctm.GetCharsMaxHeight();
                    double halfSectorAngle = ctm.MeasureCharactersTheta(radiusBase, false) / 2;
                    Point p1 = TrigometryHelper.PointFromCenterRadiusAndAngle(center, radiusBase, 90 - halfSectorAngle, 1);
                    Point p2 = TrigometryHelper.PointFromCenterRadiusAndAngle(center, radius, 90 - halfSectorAngle, 1);
                    double widthBounds = Math.Abs(center.X - p2.X);
                    double heightBounds = Math.Abs(bounds.Bottom - p1.Y);
                    txtBounds = new Rect(bounds.X+bounds.Width/2-widthBounds, bounds.Bottom - heightBounds,
                        2 * widthBounds, heightBounds);
					#endregion
                }

				Size measuredContentSize = txtBounds.Size;
				// The measured box is clipped to the default bounds.
				double contentWidth = Math.Min(measuredContentSize.Width, bounds.Width);
				double contentHeight = Math.Min(txtBounds.Size.Height, bounds.Height);

				minSize = new Size(contentWidth, contentHeight);
			}
			else
			{
				// With no text, the whole default area is reported.
				minSize = bounds.Size;
			}

			return minSize;
		}

        [XmlIgnore]
        public override IText TextData
        {
            get
            {
                // A new TextData is built on each read from the current text, font and foreground
                // color.
                return new TextData(new StyledText(_text,
                    new TextStyle(_font, ForegroundColor)));
            }
            set
            {
                // StyledText takes precedence; the plain Text is used only when StyledText is
                // null. Either way the text is flattened to one line.
                if(value.StyledText != null)
                    AssignText(value.StyledText.String);
                else
                    AssignText(value.Text);
                OnPropertyChanged("TextData");
            }
        }

        [XmlIgnore]
        public override object Data
        {
            get
            {
                return this.TextData;
            }
            set
            {
                // The value is converted by TextObject.GetTextData and goes through the TextData
                // setter, so both "TextData" and "Data" changes are raised.
                this.TextData = TextObject.GetTextData(value);
                this.OnPropertyChanged("Data");
            }
        }

        private void AssignText(string text)
        {
            _text = ConvertMultilineIntoSingleLineString(text);
        }

        private string ConvertMultilineIntoSingleLineString(string str)
        {
            // Null and empty are returned as they are, so AssignText can store null here.
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            // "\r\n" comes first so that a CRLF counts as one break, not two.
            string[] multiLineSeparators = new string[] { "\r\n", "\r", "\n" };
            string[] lines = str.Split(multiLineSeparators, StringSplitOptions.RemoveEmptyEntries);
            string singleLinestr = string.Empty;
            foreach (string line in lines)
            {
                // Lines are trimmed, blank ones are dropped, and the rest are joined with single
                // spaces: " a \r\n\r\n b\n" becomes "a b".
                string tmp = line.Trim();
                if (!string.IsNullOrEmpty(tmp))
                {
                    if (singleLinestr == string.Empty)
                    {
                        singleLinestr = tmp;
                    }
                    else
                    {
                        singleLinestr = singleLinestr + " " + tmp;
                    }
                }
            }
            return singleLinestr;
        }

		#region Specialized Text Drawing
        private void DrawTopArcText(DrawingContext dc, string text, FontInfo renderFont, Color txtColor, Rect bounds, FlowDirection flow)
        {
            CircularTextMeasurement ctm = new CircularTextMeasurement(text, renderFont, bounds, flow);
            // The circle passes through the bottom corners and the top middle. Bounds 200×50 at
            // the origin give centre (100,125) and radius 125.
            Point center = TrigometryHelper.CenterFromPoints(
                                                            new Point(bounds.X, bounds.Bottom),
                                                            new Point(bounds.X + bounds.Width / 2, bounds.Top),
                                                            new Point(bounds.Right, bounds.Bottom));
            double radius = TrigometryHelper.RadiusFromCenter(center, new Point(bounds.Right, bounds.Bottom));
            // The angle subtended by the bottom chord: a half chord of 100 and a centre distance
            // of 75 give 2·atan(100/75), about 1.85 rad.
            double arcAngle = TrigometryHelper.AngleFromPoints(new Point(bounds.X, bounds.Bottom), new Point(bounds.Right, bounds.Bottom), center, 0);
            // Fitting shrinks the chars until the sweep fits that angle and the leftmost char is
            // inside the bounds; the base radius is measured only afterwards, from the final
            // sizes.
            ctm.FitCircularTextToAngle(center,radius, arcAngle, 0);

            double radiusBase = radius - ctm.GetCharsMaxHeight();
            // The start angle is negative half of the sweep measured without the first char, which
            // places the run roughly centred over the top while the renderer steps clockwise
            // (direction 0).
            double halfSectorAngle = -ctm.MeasureCharactersTheta(radiusBase, true) / 2;
            
            CircularTextRenderer ctr = new CircularTextRenderer(ctm, txtColor, bounds, flow);
            ctr.DrawCircularString(dc, center,halfSectorAngle, radiusBase, 0);            
        }

        private void DrawBottomArcText(DrawingContext dc, string text, FontInfo renderFont, Color txtColor, Rect bounds, FlowDirection flow)
        {
            CircularTextMeasurement ctm = new CircularTextMeasurement(text, renderFont, bounds, flow);
            // The mirror of the top arc: the circle passes through the top corners and the bottom
            // middle, so the centre lies above the bounds and the text runs along the bottom.
            Point center = TrigometryHelper.CenterFromPoints(
                                                    new Point(bounds.X, bounds.Y),
                                                    new Point(bounds.X + bounds.Width / 2, bounds.Bottom),
                                                    new Point(bounds.Right, bounds.Y));
            double radius = TrigometryHelper.RadiusFromCenter(center, new Point(bounds.X, bounds.Y));
            double arcAngle = TrigometryHelper.AngleFromPoints(new Point(bounds.X, bounds.Top), new Point(bounds.Right, bounds.Top), center, 1);
            ctm.FitCircularTextToAngle(center,radius, arcAngle, 1);

            double radiusBase = radius - ctm.GetCharsMaxHeight();
            // The start angle is positive here because direction 1 makes the renderer subtract
            // each step.
            double halfSectorAngle = ctm.MeasureCharactersTheta(radiusBase, true) / 2;

            CircularTextRenderer ctr = new CircularTextRenderer(ctm, txtColor, bounds, flow);
            ctr.DrawCircularString(dc, center,halfSectorAngle, radiusBase, 1);
        }

        private void DrawCircularTextInternal(DrawingContext dc, string text, FontInfo renderFont, Color txtColor, Rect bounds, FlowDirection flow)
        {
            CircularTextMeasurement ctm = new CircularTextMeasurement(text, renderFont, bounds, flow);
            // Chars shrink until they fit within a full turn; the renderer then takes the centre
            // and baseline radius from the measurement.
            ctm.FitCircularTextToAngle();
            double textBaseRadius = ctm.BaselineRadius;
            CircularTextRenderer ctr = new CircularTextRenderer(ctm, txtColor, bounds, flow);
            int direction;
            double startAngle = CalcStartAngle(ctm, out direction);
            ctr.DrawCircularString(dc, startAngle, direction);
        }

        /// <summary>
        /// Returns the start angle in degrees and sets direction: 0 steps forward and 1 steps
        /// backward along the inner rim.
        /// </summary>
        private double CalcStartAngle(CircularTextMeasurement ctm, out int direction)
        {
            double textBaseRadius = ctm.BaselineRadius;
            double chsTotalAngle = ctm.MeasureCharactersTheta(textBaseRadius, true);
            direction = 0;
            if (_circleAlignment == CircleTextAlignment.CenterAtTop)
            {
                // A 90° sweep starts at −45°, so the text is centred on the top.
                return 0 - chsTotalAngle / 2;
            }
            else if (_circleAlignment == CircleTextAlignment.CenterAtBottom)
            {
                direction=1;
                // The text is centred on the bottom and drawn with direction 1.
                return (chsTotalAngle / 2);
            }
            else
            {                
                // A custom start always uses direction 0.
                return _startAngle;
            }
        }
		#endregion Specialized Text Drawing

        [XmlIgnore]
        public IDymoTextBlock DymoTextBlock
        {
            // A new DymoTextBlock is built on each read from the current Text, Font and foreground
            // color.
            get
            {
                return
                     new DymoTextBlock(new StyledText(Text,
                        new TextStyle(Font, ForegroundColor)));
            }   
            set
            {
                // Text goes through the property setter, so it is flattened and a change is
                // raised.
                this.Text = value.StyledText.String;
                List<AttributedStringElement<TextStyle>> lst = new List<AttributedStringElement<TextStyle>>(
                    value.StyledText);
                foreach (AttributedStringElement<TextStyle> elem in lst)
                {
                    // Only the first styled element's font is used, rebuilt with the final
                    // argument set to true; the loop breaks after one element, and an empty list
                    // leaves Font unchanged.
                    FontInfo fnt = new FontInfo(elem.Attributes.FontInfo.Name, elem.Attributes.FontInfo.SizeInPoints,
                                    elem.Attributes.FontInfo.CompositStyle, true);
                    this.Font = fnt;
                    break;
                }
            }
        }
	}
}
