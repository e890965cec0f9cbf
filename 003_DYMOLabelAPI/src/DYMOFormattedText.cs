using System;
using System.Text;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Interfaces;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// Class for drawing formatted text that can containes multiple text settings (font, size, color...)
	/// </summary>
	public class DYMOFormattedText : IDYMOCloneable, IDYMOXMLSerializable
	{
		#region consts
		public static string FORMATTEDTEXT = "FormattedText";
		public static string HORIZONTAL_ALIGN = "HorizontalAlignment";
		public static string VERTICAL_ALIGN = "VerticalAlignment";
		public static string IS_VERTICAL = "IsVertical";
		public static string FITMODE = "FitMode";
		#endregion

		#region Constructors
		public DYMOFormattedText(string text, string fontName, float fontSize, DYMOBrush brush, EHorizAlignment hAlignment = EHorizAlignment.Left, EVertAlignment vAlignment = EVertAlignment.Top): this()
        {
			AddTextSpanToLastLine(new TextSpan(text, fontName, fontSize, brush, ETextFitMode.None));
			FitMode = ETextFitMode.AlwaysFit;
			HorizontalAlignment = hAlignment;
			VerticalAlignment = vAlignment;
		}

		public DYMOFormattedText(string text, FontInfo fontInfo, EHorizAlignment hAlignment = EHorizAlignment.Left, EVertAlignment vAlignment = EVertAlignment.Top) : this()
        {
			AddTextSpanToLastLine(new TextSpan(text, fontInfo, ETextFitMode.None));
			FitMode = ETextFitMode.AlwaysFit;
			VerticalAlignment = vAlignment;
			HorizontalAlignment = hAlignment;
		}

		public DYMOFormattedText()
		{
			InitializeCollection();
		}

		protected void InitializeCollection()
		{
			_lineTextSpans = new EnumerableCollection<LineTextSpan>();
			// Each line added to the collection is subscribed and each removed line is
			// unsubscribed, so only lines that are still present forward their changes.
			_lineTextSpans.CollectionChanged += (_, args) =>
			{
				switch (args.Action)
				{
					case NotifyCollectionChangedAction.Add:
						foreach(LineTextSpan newLTS in args.NewItems)
						{
							newLTS.LineTextSpanChanged += OnLineTextSpansChanged;
						}
						break;
					case NotifyCollectionChangedAction.Remove:
						foreach (LineTextSpan newLTS in args.OldItems)
						{
							newLTS.LineTextSpanChanged -= OnLineTextSpansChanged;
						}
						break;
					case NotifyCollectionChangedAction.Replace:
						foreach (LineTextSpan newLTS in args.NewItems)
						{
							newLTS.LineTextSpanChanged += OnLineTextSpansChanged;
						}
						foreach(LineTextSpan oldLTS in args.OldItems)
						{
							oldLTS.LineTextSpanChanged -= OnLineTextSpansChanged;
						}
						break;
					// Reset usually carries no OldItems, so handlers on cleared lines can remain
					// attached.
					case NotifyCollectionChangedAction.Reset:
						//Called when the list is being cleared.  Very limited data here.
						if(args.OldItems != null)
						{
							foreach (LineTextSpan oldLTS in args.OldItems)
							{
								oldLTS.LineTextSpanChanged -= OnLineTextSpansChanged;
							}
						}
						break;
				}
				// Every structural change of the collection is reported as a general change with
				// no line and no arguments.
				OnFormattedTextChanged(null, null);
				return;
			};
		}
		#endregion

		#region Private Members
		private EHorizAlignment _horizAlign;
		private EVertAlignment _vertAlign;
		private ETextFitMode _fitMode;
		protected EnumerableCollection<LineTextSpan> _lineTextSpans;
		private IDYMOBrush _fillBrush = Brushes.Transparent;
		private DYMOFormattedText _lastCalculated;
		private DYMOSize _lastBounds;
		private bool _isVertical = false;
		#endregion

		#region Public Properties
		public bool IsVertical
		{
			get
			{
				return _isVertical;
			}
			set
			{
				if (value != _isVertical)
				{
					// Suppression is held while the field changes and then restored to its previous
					// state before the notification is raised.
					bool prevIgnoreChanges = IgnoreChanges;
					IgnoreChanges = true;
					_isVertical = value;
					IgnoreChanges = prevIgnoreChanges;
					OnFormattedTextChanged(null, new TextSpanChangedEventArgs(ETextSpanChange.IsVertical));
				}
			}
		}

		/// <summary>
		/// Rebuilds the lines: one line per character when vertical, otherwise a single line without line breaks.
		/// </summary>
		internal void MakeVertical()
		{
			if (LineTextSpans == null || LineTextSpans.Count == 0)
			{
				return;
			}

			IgnoreChanges = true;
			string text = ToString();
			// The font of the first span is read before Clear so every rebuilt line uses it; any
			// mixed fonts are lost by the rebuild.
			FontInfo font = FirstLineTextSpans.FirstSpan.FontInformation;
			LineTextSpans.Clear();

			if (_isVertical)
			{
				// Surrogate code units are removed so that Substring(i, 1) never splits a pair
				// into half characters; a character outside the basic plane is dropped from the
				// vertical layout.
				string chars = Regex.Replace(text, "\\p{Cs}", "");
				// An empty or surrogate-only text still gets one empty line, so FirstLineTextSpans
				// stays non-null after a rebuild.
				if (chars.Length > 0)
				{
					for (int i = 0; i < chars.Length; i++)
					{
						LineTextSpans.Add(new LineTextSpan(chars.Substring(i, 1), font));
					}
				}
				else
				{
					LineTextSpans.Add(new LineTextSpan("", font));
				}
			}
			else
			{
				// Every CRLF is stripped, so the horizontal layout becomes a single line, e.g.
				// "AB\r\nCD" becomes "ABCD".
				while (text.Contains(LineTextSpan.CRLF))
				{
					text = text.Remove(text.IndexOf(LineTextSpan.CRLF), LineTextSpan.CRLF.Length);
				}
				LineTextSpans.Add(new LineTextSpan(text, font));
			}

			IgnoreChanges = false;
		}

		/// <summary>
		/// Gets or sets the text horizontal alignment.
		/// </summary>
		public EHorizAlignment HorizontalAlignment
		{
			get
			{
				return _horizAlign;
			}
			set
			{
				_horizAlign = value;
				OnFormattedTextChanged(null, new TextSpanChangedEventArgs(ETextSpanChange.HorizontalAlignment));
			}
		}

		/// <summary>
		/// Gets or sets the text vertical alignment.
		/// </summary>
		public EVertAlignment VerticalAlignment
		{
			get
			{
				return _vertAlign;
			}
			set
			{
				_vertAlign = value;
				OnFormattedTextChanged(null, new TextSpanChangedEventArgs(ETextSpanChange.VerticalAlignment));
			}
		}

		/// <summary>
		/// Gets or sets Autofit mode
		/// </summary>
		public ETextFitMode FitMode
		{
			get
			{
				return _fitMode;
			}
			set
			{
				// Each line's FitMode is assigned even when the value is unchanged, so the lines
				// are brought back into step with this object.
				if (!_fitMode.Equals(value))
				{
					_fitMode = value;
				}

				foreach (LineTextSpan line in LineTextSpans.ToArray())
				{
					line.FitMode = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the background brush for the formatted text.
		/// </summary>
		public IDYMOBrush FillBrush
		{
			get
			{
				return _fillBrush;
			}
			set
			{
				_fillBrush = value;
			}
		}

		/// <summary>
		/// Gets the first DYMOLineTextSpans.
		/// null is returned if the collection does not contain any line text spans.
		/// </summary>
		public LineTextSpan FirstLineTextSpans
		{
			get { return _lineTextSpans.FirstOrDefault(); }
		}

		/// <summary>
		/// Gets the last DYMOLineTextSpans.
		/// null is returned if the collection does not contain any line text spans.
		/// </summary>
		public LineTextSpan LastLineTextSpans
		{
			get { return LineTextSpans.LastOrDefault(); }
		}

		/// <summary>
		/// Gets Text spans collection
		/// </summary>
		public EnumerableCollection<LineTextSpan> LineTextSpans
		{
			get
			{
				if (_lineTextSpans == null)
				{
					_lineTextSpans = new EnumerableCollection<LineTextSpan>();
				}
				return _lineTextSpans;
			}
		}

		/// <summary>
		/// Gets Text spans collection
		/// </summary>
		public EnumerableCollection<TextSpan> AllTextSpans
		{
			get
			{
				EnumerableCollection<TextSpan> allTS = new EnumerableCollection<TextSpan>();
				for(int i = 0; i < LineTextSpans.Count; i++)
				{
					LineTextSpan lts = LineTextSpans[i];
					// Count is read before the null check, so a null line would throw here.
					int tsCount = lts.TextSpans.Count();
					if(lts != null)
					{
						for(int tsi = 0; tsi < tsCount; tsi ++)
						{
							TextSpan ts = lts.TextSpans[tsi];
							if(ts != null)
							{
								allTS.Add(ts);
							}
						}
					}
				}
				return allTS;
			}
		}

		/// <summary>
		/// Finds the LineTextSpan that contains the target TextSpan.
		/// </summary>
		/// <param name="target">Target TextSpan.</param>
		/// <param name="index">Index of Target TextSpan. -1 if not found.</param>
		/// <returns>The LineTextSpan that contains the target TextSpan, null if not found.</returns>
		public LineTextSpan FindLineFromSpan(TextSpan target, out int index)
		{
			LineTextSpan rtn = null;
			index = -1;
			for (int i = 0; i < LineTextSpans.Count; i++)
			{
				LineTextSpan lts = LineTextSpans[i];
				for (int j = 0; j < lts.TextSpans.Count; j++)
				{
					if (target == lts.TextSpans[j])
					{
						rtn = lts;
						index = j;
						// The break leaves only the inner loop; the search continues, so a span
						// found in a later line overrides an earlier match.
						break;
					}
				}
			}
			return rtn;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Calculates size of whole formatted text with all text spans
		/// </summary>
		/// <returns>Size of whole text</returns>
		internal DYMOSize GetOptimalSize(DYMOSize maxSize, bool switchDirections)
		{
			DYMOSize rtn;
			if (switchDirections)
			{
				rtn = CalculateRenderedSize(new DYMOSize(maxSize.Height, maxSize.Width));
				// With switched directions the box is measured rotated, and the result is swapped
				// back and clamped to the original box.
				rtn = new DYMOSize(Math.Min(rtn.Height, maxSize.Width), Math.Min(rtn.Width, maxSize.Height));
			}
			else
			{
				rtn = CalculateRenderedSize(maxSize);
				rtn = new DYMOSize(Math.Min(maxSize.Width, rtn.Width), Math.Min(maxSize.Height, rtn.Height));
			}

			return rtn;
		}
		private DYMOSize CalculateRenderedSize(DYMOSize bounds)
		{
			float maxWidth = 0;
			float sumHeight = 0;

			for (int i = 0; i < ModifiedLines.Count; i++)
			{
				LineTextSpan lts = ModifiedLines[i];
				float ltsWidth = 0;
				float ltsHeight = 0;

				for (int j = 0; j < lts.TextSpans.Count; j++)
				{
					TextSpan tspan = lts.TextSpans[j];
					float currentFontSize = tspan.FontInformation.FontSize;
					// In AlwaysFit mode every span is measured at the fitted size, not at its own
					// font size.
					if (FitMode == ETextFitMode.AlwaysFit)
					{
						currentFontSize = GetAutoFitFontSize(bounds);
					}
					using (var paint = tspan.GetFontPaint(currentFontSize, true))
					{
						SkiaSharp.SKRect textRect = new SkiaSharp.SKRect();
						var actualt = paint.MeasureTextExt(tspan.Text, ref textRect);
						ltsWidth += textRect.Width;
						ltsHeight = Math.Max(ltsHeight, paint.FontSpacing);
					}
				}
				maxWidth = Math.Max(maxWidth, ltsWidth);
				sumHeight += ltsHeight;
			}
			return new DYMOSize(maxWidth, sumHeight);
		}

		/// <summary>
		/// Gets the last applied auto fit font size in points.
		/// </summary>
		public float AutoFitSizePoints { get; private set; }

		/// <summary>
		/// Event that is raised when ever something in the formatted text changes.
		/// </summary>
		public event EventHandler<DYMOFormattedTextChangedEventArgs> FormattedTextChanged;
		/// <summary>
		/// Event invokator
		/// </summary>
		/// <param name="lineTextSpan">Modified line span object that has changed</param>
		/// <param name="args">Modification arguments</param>
		private void OnFormattedTextChanged(LineTextSpan lineTextSpan, TextSpanChangedEventArgs args)
		{
			bool prevIgnoreChanges = false;
			if(IgnoreChanges)
			{
				prevIgnoreChanges = true;
			}
			// If there is a new line, we need to split.
			if(lineTextSpan != null && args != null && args.Change == ETextSpanChange.Text && lineTextSpan.IsSplit)
			{
				IgnoreChanges = true;
				if(lineTextSpan.ContainsNewLinesInNonMappings())
				{
					int lineIdx = LineTextSpans.IndexOf(lineTextSpan);
					IEnumerable<LineTextSpan> newLines = lineTextSpan.SplitIntoLines(false);
					LineTextSpans.Remove(lineTextSpan);
					for(int i = 0; i < newLines.Count(); i++)
					{
						LineTextSpan newLTS = newLines.ElementAt(i);
						// Math.Max guards an index of -1 from a line not in the collection; the
						// new lines then go to the front.
						LineTextSpans.Insert(Math.Max(lineIdx, 0) + i, newLTS);
					}
				}
				// The previous suppression state is restored, so an outer batch that already had
				// IgnoreChanges set stays suppressed.
				if (!prevIgnoreChanges)
				{
					IgnoreChanges = false;
				}
			}
			if (FormattedTextChanged != null && !IgnoreChanges)
			{
				FormattedTextChanged(this, new DYMOFormattedTextChangedEventArgs(lineTextSpan, args));
			}
		}

		private bool IgnoreChanges { get; set; } = false;

		/// <summary>
		/// Formated text changed event
		/// </summary>
		/// <param name="sender">LineTextSpan object sent event</param>
		/// <param name="e">Change arguments</param>
		private void OnLineTextSpansChanged(object sender, TextSpanChangedEventArgs e)
		{
			OnFormattedTextChanged(sender as LineTextSpan, e);
		}

		/// <summary>
		/// Add text span to last line
		/// </summary>
		/// <param name="txtSpan"></param>
		public void AddTextSpanToLastLine(TextSpan txtSpan)
		{
			AddTextSpanToLine(txtSpan);
		}

		/// <summary>
		/// Adds a text span to the formated text, to the last line if any otherwise add new line
		/// </summary>
		/// <param name="txtSpan"></param>
		private void AddTextSpanToLine(TextSpan txtSpan)
		{
			LineTextSpan ltxtSpan = LineTextSpans.LastOrDefault();
			if (ltxtSpan == null)
			{
				ltxtSpan = new LineTextSpan(txtSpan);
				LineTextSpans.Add(ltxtSpan);
			}
			else
			{
				ltxtSpan.TextSpans.Add(txtSpan);
			}
		}

		/// <summary>
		/// Adds a line to the specified line Text span.
		/// </summary>
		/// <param name="lineTextSpan">line Text span where newly added line is attached</param>
		private void AddNewLineToLineTextSpan(LineTextSpan lineTextSpan)
		{
			// The line is subscribed here as well as by the collection handler, so each change
			// from this line is reported twice.
			lineTextSpan.LineTextSpanChanged += delegate(object o, TextSpanChangedEventArgs e)
			{
				OnFormattedTextChanged(lineTextSpan, e);
				return;
			};
			LineTextSpans.Add(lineTextSpan);
		}

		/// <summary>
		/// Concats two lines in formated text
		/// </summary>
		/// <param name="firstLine">Index of the Frist Line</param>
		/// <param name="secondLine">Index og the Second Line</param>
		public void ConcatTwoLines(int firstLine, int secondLine)
		{
			try
			{
				IgnoreChanges = true;
				// Spans are copied to an array first because the loop removes them from the
				// collection it iterates.
				foreach (TextSpan txtSpan in LineTextSpans[secondLine].TextSpans.ToArray())
				{
					LineTextSpans[firstLine].TextSpans.Add(txtSpan);
					LineTextSpans[secondLine].TextSpans.Remove(txtSpan);
				}
				// Both indexes must be valid; the second line is removed after its spans move, so
				// indexes after it shift down by one.
				LineTextSpans.RemoveAt(secondLine);
			}
			finally
			{
				// Suppression is cleared even on an exception, then one combined notification is
				// sent.
				IgnoreChanges = false;
			}
			OnFormattedTextChanged(null, null);
		}
		/// <summary>
		/// Sets font brush for all text spans in formatted text.
		/// </summary>
		/// <param name="brush">Brush</param>
		public void SetFontBrush(IDYMOBrush brush)
		{
			for (int i = 0; i < AllTextSpans.Count; i++)
			{
				AllTextSpans[i].FontInformation.FontBrush = brush;
			}
		}

		/// <summary>
		/// Sets the background brush of the formatted text container 
		/// </summary>
		/// <param name="brush">Background brush</param>
		public void SetFillBrush(IDYMOBrush brush)
		{
			FillBrush = brush;
		}

		/// <summary>
		/// Changes all font objects in the str/txtobj 
		/// </summary>
		/// <param name="newFont">Font to use</param>
		public void ChangeAllFonts(FontInfo newFont, TextSpanChangedEventArgs e)
		{
            IgnoreChanges = true;
            for (int i = 0; i < AllTextSpans.Count; i++)
			{
				AllTextSpans[i].FontInformation = newFont;
			}

			IgnoreChanges = false;
            OnFormattedTextChanged(null, e);
		}



		/// <summary>
		/// Updates the font of all text spans of the text object 
		/// </summary>
		/// <param name="sourceFont">Font source</param>
		/// <param name="change">Type of change to be applied</param>
		public void UpdateAllFontsProperty(FontInfo sourceFont, ETextSpanChange change)
		{
            IgnoreChanges = true;
            int count = AllTextSpans.Count;
			for (int i = 0; i < count; i++)
			{
				AllTextSpans[i].FontInformation.UpdateFontProperty(sourceFont, change);
			}
			IgnoreChanges = false;
			OnFormattedTextChanged(null, new TextSpanChangedEventArgs(change));
		}

		/// <summary>
		/// Calculates the align offset for the formatted text based on object X/Y and formatted text width&height
		/// </summary>
		/// <param name="boundWidth">Bounding box width</param>
		/// <param name="textWidth">Formatted text width</param>
		/// <returns>X offset</returns>
		internal float GetHorizontalAlignOffsetOfLineSpan(float boundWidth, float textWidth)
		{
			EHorizAlignment hAlign = HorizontalAlignment;
			float xOffset = 0;

			switch (hAlign)
			{
				case EHorizAlignment.Center:
					xOffset = (boundWidth - textWidth) / 2f;
					break;
				case EHorizAlignment.Right:
					xOffset = boundWidth - textWidth;
					break;
				case EHorizAlignment.Left:
					break;
			}

			return xOffset;
		}

		/// <summary>
		/// Calculates the align offset for the formatted text based on object X/Y and formatted text width&height
		/// </summary>
		/// <param name="boundHeight">Bounding box height</param>
		/// <param name="formattedTextHeight">Formatted text height</param>
		/// <returns>Y offset</returns>
		internal float GetVerticalAlignOffsetOfLineSpan(float boundHeight, float formattedTextHeight)
		{
			EVertAlignment vAlign = VerticalAlignment;
			float yOffset = 0;

			switch (vAlign)
			{
				case EVertAlignment.Middle:
					yOffset = (boundHeight - formattedTextHeight) / 2f;
					break;
				case EVertAlignment.Bottom:
					yOffset = boundHeight - formattedTextHeight;
					break;
				case EVertAlignment.Top:
					break;
			}

			return yOffset;
		}

		/// <summary>
		/// Removes a TextSpan from the LineTextSpans EnumerableCollection.
		/// </summary>
		/// <param name="span">The TextSpan to remove.</param>
		/// <returns>True if found and removed.  False if not found.</returns>
		public bool RemoveSpan(TextSpan span)
		{
			bool spanFound = false;
			for (int i = 0; i < LineTextSpans.Count; i++)
			{
				LineTextSpan line = LineTextSpans[i];
				if (line.TextSpans.Contains(span))
				{
					line.TextSpans.Remove(span);
					spanFound = true;
					break;
				}
			}
			return spanFound;
		}

		/// <summary>
		/// Returns new font size based on controls, measured font size and Height/Width
		/// </summary>
		/// <param name="bounds">New bounds</param>
		/// <returns>Fit font size</returns>
		public float GetAutoFitFontSize(DYMOSize bounds)
		{
			// An empty text has nothing to measure, so a size of 1 is returned instead of dividing
			// by a zero-line count.
			if(LineTextSpans.Count == 0 || string.IsNullOrEmpty(ToString()))
            {
				return 1;
            }

			DYMOSize ptsBounds = bounds.ToPointFromInches();
			var currentFontSize = 0f;
			if(bounds.Height != float.MaxValue)
            {
				// Starting guess: box height in points split evenly over the lines, plus 10%, e.g.
				// 72 pt over 2 lines gives 39.6.
				currentFontSize = ptsBounds.Height / (ModifiedLineCount) * 1.1f;
			}
			else
            {
				// With an unbounded height, the width in points is the only starting hint.
				currentFontSize = ptsBounds.Width;
            }
			float ratio;
			// One measurement at the guess gives the overflow ratio; dividing by it scales the
			// guess to roughly fill the box, and the extra 1.2 deliberately overshoots so the loop
			// below only shrinks.
			DoesTextFit(ptsBounds, currentFontSize, out ratio);
			// Example: guess 40 with ratio 2 (twice too large) becomes 40 * 1.2 / 2 = 24.
			currentFontSize = currentFontSize * 1.2f / ratio;
			int safe = 0;
			// Shrinks one point at a time until the text fits; the result never drops below 1.
			while (!DoesTextFit(ptsBounds, currentFontSize, out ratio))
			{
				safe++;
				currentFontSize -= 1.0f;

				if (currentFontSize < 1)
				{
					currentFontSize = 1;
					break;
				}

			}
			return currentFontSize;
		}

		EnumerableCollection<LineTextSpan> ModifiedLines
		{
			get
			{
				// When vertical, measurements use a rebuilt clone with one character per line, so
				// this object's lines are left unchanged.
				if (IsVertical)
				{
					DYMOFormattedText clone = (DYMOFormattedText)Clone();
					clone.MakeVertical(); 
					return clone.LineTextSpans;
				}
				else
				{
					//Otherwise we handle them as normal.
					return LineTextSpans;
				}
			}
		}
		int ModifiedLineCount
		{
			get
			{
				return ModifiedLines.Count();
			}
		}

		public bool DisableAutoFitCalculations { get; set; } = false;
		
		public void SetAutoFitSize(DYMOSize bounds, float fontSize)
		{
			if(DisableAutoFitCalculations || FitMode == ETextFitMode.None)
            {
				return;
            }
			// Snapshot taken before the sizes are rewritten, so the next comparison sees the state
			// before fitting.
			_lastCalculated = Clone() as DYMOFormattedText;

			_lastBounds = bounds;
			AutoFitSizePoints = fontSize;

			if(FitMode == ETextFitMode.AlwaysFit)
            {
				// Font size changes made while fitting raise no change events.
				IgnoreChanges = true;
				int count = AllTextSpans.Count;
				for (int i = 0; i < count; i++)
				{
					AllTextSpans[i].FontInformation.SetFontSize(AutoFitSizePoints);
				}
				IgnoreChanges = false;
			}
		}

		/// <summary>
		/// Recalculates the Font size.  If nothing has changed, recalculations are not performed, and the last result is returned.
		/// </summary>
		/// <param name="bounds"></param>
		public void UpdateAutoFitFontSize(DYMOSize bounds)
		{
			if (DisableAutoFitCalculations || FitMode == ETextFitMode.None)
			{
				return;
			}

			// Recalculates only when the text or the bounds differ from the last snapshot;
			// otherwise the font size that was already applied stays.
			if(_lastCalculated == null || _lastBounds == null || !_lastCalculated.Equals(this) || !_lastBounds.Equals(bounds))
            {
				SetAutoFitSize(bounds, GetAutoFitFontSize(bounds));
			}
		}

		/// <summary>
		/// Determines if the formatted text fits within the specified bounds
		/// </summary>
		/// <param name="boundsPTS">Bounding box</param>
		/// <param name="fontSize">Font Size</param>
		/// <param name="ratio">Ratio of actual width to desired width</param>
		/// <returns>true if fits</returns>
		public bool DoesTextFit(DYMOSize boundsPTS, float fontSize, out float ratio)
		{
			float formattedTxtWidth = 0, formattedTextimatedH = 0;

			foreach (var line in ModifiedLines.ToArray())
			{
				// Lines are split again at embedded line breaks so that each visual row adds its
				// own height.
				foreach (var mline in line.SplitIntoLines(false))
				{
					float calulateW = 0, calulateH = 0;
					foreach (TextSpan t in mline.TextSpans)
					{
						using (var paint = t.GetFontPaint(fontSize, true))
						{
							SkiaSharp.SKRect textRect = new SkiaSharp.SKRect();
							var textWidth = paint.MeasureTextExt(t.Text, ref textRect);
							calulateW += textWidth;
							calulateH = Math.Max(calulateH, paint.FontSpacing);
						}
					}
					formattedTxtWidth = Math.Max(formattedTxtWidth, calulateW);
					formattedTextimatedH += calulateH;
				}
			}
			// Ratio is the larger of width overflow and height overflow; a value above 1 means the
			// text is too big in that direction.
			ratio = Math.Max(formattedTxtWidth / boundsPTS.Width, formattedTextimatedH / boundsPTS.Height);
			// Fitting requires strictly smaller text than the box on both axes; equal size counts
			// as not fitting.
			return (boundsPTS.Width > formattedTxtWidth && boundsPTS.Height > formattedTextimatedH);
		}
		#endregion


		#region Interface IDYMOCloneable methods

		/// <summary>
		/// Clones the DYMOFormattedText
		/// </summary>
		/// <returns>cloned DYMOText</returns>
		public object Clone()
		{
			DYMOFormattedText fText = new DYMOFormattedText
			{
				IgnoreChanges = true
			};
			// The source is also put into suppression while cloning, and it is set to false
			// afterwards whatever its previous state was.
			IgnoreChanges = true;

			fText.FitMode = FitMode;
			fText.HorizontalAlignment = HorizontalAlignment;
			fText.VerticalAlignment = VerticalAlignment;

			for (int i = 0; i < LineTextSpans.Count; i++)
			{
				LineTextSpan txtSpan = (LineTextSpan)LineTextSpans[i].Clone();
				fText.LineTextSpans.Add(txtSpan);
			}
			// The field is set directly so that the setter's change event and its effect on
			// suppression are skipped.
			fText._isVertical = IsVertical;

			fText.IgnoreChanges = false;
			IgnoreChanges = false;

			return fText;
		}




		#endregion
		#region Overridden Methods
		/// <summary>
		/// Comparer
		/// </summary>
		/// <param name="obj">Other formated text</param>
		/// <returns>True if all internal data inside object is the same</returns>
		public override bool Equals(object obj)
		{
			DYMOFormattedText content = obj as DYMOFormattedText;

			if (content == null)
			{
				return false;
			}

			// Lines and layout settings are compared; IsVertical and FillBrush are not part of
			// equality.
			if (content._lineTextSpans.Count != _lineTextSpans.Count)
			{
				return false;
			}

			bool rtn = true;
			if (FitMode != content.FitMode ||
				HorizontalAlignment != content.HorizontalAlignment ||
				VerticalAlignment != content.VerticalAlignment)
			{
				return false;
			}

			for (int i = 0; i < _lineTextSpans.Count; i++)
			{
				if (!_lineTextSpans[i].Equals(content._lineTextSpans[i]))
				{
					rtn = false;
					break;
				}
			}

			return rtn;
		}

		/// <summary>
		/// Uses reference hashing, so two objects that are equal by Equals can give different hash
		/// codes.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Serialize to XML
		/// </summary>
		/// <param name="writer">XML writter</param>
		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement(FORMATTEDTEXT);

			writer.WriteElementString(FITMODE, FitMode.ToString());
			writer.WriteElementString(HORIZONTAL_ALIGN, HorizontalAlignment.ToString());
			writer.WriteElementString(VERTICAL_ALIGN, VerticalAlignment.ToString());
			writer.WriteElementString(IS_VERTICAL, IsVertical.ToString());

			foreach (LineTextSpan line in _lineTextSpans)
			{
				line.Serialize(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Deserialize from XML
		/// </summary>
		/// <param name="reader">XML reader</param>
		public void Deserialize(XmlReader reader)
		{
			// The order of the elements must match Serialize: fit mode, horizontal, vertical,
			// vertical flag, then lines.
			reader.ReadStartElement(FORMATTEDTEXT);

			ETextFitMode fitMode = (ETextFitMode)Enum.Parse(typeof(ETextFitMode), reader.ReadElementContentAsString());
			HorizontalAlignment = (EHorizAlignment)Enum.Parse(typeof(EHorizAlignment), reader.ReadElementContentAsString());
			VerticalAlignment = (EVertAlignment)Enum.Parse(typeof(EVertAlignment), reader.ReadElementContentAsString());
			bool isVertical = bool.Parse(reader.ReadElementContentAsString());

			while (reader.IsStartElement(LineTextSpan.LINETEXTSPAN))
			{
				LineTextSpan line = new LineTextSpan();
				line.Deserialize(reader);
				// Lines are added to the same collection, so any existing lines stay in front of
				// the loaded ones.
				this._lineTextSpans.Add(line);
			}

			// Fit mode is applied after the lines are loaded so that its setter passes it to every
			// loaded line.
			FitMode = fitMode;
			_isVertical = isVertical;

			reader.ReadEndElement(); // </FormattedText>
		}

		/// <summary>
		/// Dump content of all internal text spans joined in one string
		/// </summary>
		/// <returns>String representation</returns>
		public override string ToString()
		{
			StringBuilder str = new StringBuilder();

			string strContent;
			for (int i = 0; i < LineTextSpans.Count; i++)
			{
				LineTextSpan lts = LineTextSpans[i];
				str.Append(lts.Text);
				if (i < LineTextSpans.Count - 1)
				{
					str.Append(Environment.NewLine);
				}
			}

			strContent = str.ToString();

			if (IsVertical)
			{
				strContent = strContent.Replace(Environment.NewLine, "");
			}
			// Trailing whitespace, including blank final lines, is trimmed; vertical text joins
			// its lines with no separators.
			return strContent.TrimEnd();
		}

		/// <summary>
		/// Sets new string content
		/// </summary>
		/// <param name="txtReplace">new string</param>
		public void SetString(string txtReplace, FontInfo fi = null)
		{
			IgnoreChanges = true;
			string prev = ToString();
			// When the text is unchanged and no font is given, nothing happens and no event is
			// raised.
			if (fi == null && txtReplace == prev)
			{
				IgnoreChanges = false;
				return;
			}

			if (LineTextSpans.Count() == 0)
			{
				//Dummy...
				if(fi == null)
                {
					// With no lines yet and no font given, a placeholder font is created so that
					// span 0 exists to receive the text.
					fi = new FontInfo("dummy", 70, new DYMOSolidColorBrush());
                }
				LineTextSpans.Add(new LineTextSpan("", fi));
			}

			// Everything except the first span of the first line is removed, so the text lands in
			// a single span that keeps that span's font.
			for (int i = LineTextSpans.Count - 1; i > 0; i--)
			{
				LineTextSpans.RemoveAt(i);
			}
			for (int i = LineTextSpans[0].TextSpans.Count - 1; i > 0; i--)
			{
				LineTextSpans[0].TextSpans.RemoveAt(i);
			}
			LineTextSpans[0].TextSpans[0].Text = txtReplace;
			if (fi != null)
            {
				LineTextSpans[0].TextSpans[0].FontInformation = fi;
            }

			IgnoreChanges = false;
			if(!prev.Equals(ToString()))
            {
				OnFormattedTextChanged(LineTextSpans.First(), new TextSpanChangedEventArgs(ETextSpanChange.Text));
			}
		}

		/// <summary>
		/// Sets the font size of all text spans
		/// </summary>
		/// <param name="fSize">New font size</param>
		public void SetAutoFontSize(float fSize)
		{
			bool forceDirty = false;
            // Only the outermost caller raises the event; when called inside a suppressed batch it
            // changes sizes silently.
            if (!IgnoreChanges)
			{
				forceDirty = true;
				IgnoreChanges = true;
			}

			bool changed = false;
			for (int i = 0; i < AllTextSpans.Count; i++)
			{
				TextSpan ts = AllTextSpans[i];
				float prevV = ts.FontInformation.FontSize;
				ts.FontInformation.FontSize = fSize;
				if (prevV != ts.FontInformation.FontSize)
				{
					changed = true;
				}
			}
			if(forceDirty)
            {
				IgnoreChanges = false;
            }
			if (changed && forceDirty)
			{
				OnFormattedTextChanged(LineTextSpans.First(), new TextSpanChangedEventArgs(ETextSpanChange.FontSize));
			}
        }
		#endregion
	}
}
