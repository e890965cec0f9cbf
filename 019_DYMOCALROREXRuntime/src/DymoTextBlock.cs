/*
 * Lays out and draws a block of styled text with WPF. The styled text becomes one FormattedText,
 * or one FormattedText per run when outline and filled styles are mixed. That text is measured,
 * scaled according to the fit mode and shifted according to the alignment, and its glyph geometry
 * is drawn into a DrawingContext clipped to the given bounds. Render pushes a clip and a chain of
 * transforms built by GetNaturalSize, GetTextFitTransformHelper and GetTextAlignTransformHelper,
 * then pops them in a finally block. A cached tri-state outline flag, recomputed whenever the
 * styled text is assigned, decides which drawing path runs. Static helpers rebuild styled text
 * from per-line styles, and a vertical form places each character on its own line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Linq;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Holds the styled text together with horizontal and vertical alignment, fit mode, the
    /// full-font-height flag and the verticalized flag. Equality and cloning use those six values;
    /// the watermark text is kept out of both.
    /// </summary>
    public class DymoTextBlock : IDymoTextBlock, ICloneable, IEquatable<DymoTextBlock>
    {
        #region Inner classes
        /// <summary>
        /// One styled run inside one line. Line is the zero-based line index assigned by
        /// GetFormattedRuns, and IsLineLastRun marks the run that closes its line.
        /// </summary>
        internal class FormattedTextRun
        {
            private readonly System.Windows.Media.FormattedText _formattedText;
            private readonly bool _isOutline;
            private bool _lineLastRun;
            private readonly System.Windows.Size _size;
            private readonly int _line;

            public FormattedTextRun(System.Windows.Media.FormattedText ftext, int line, bool isOutline)
            {
                _formattedText = ftext;
                _isOutline = isOutline;
                // The size is captured once, here, so later font changes on the FormattedText are
                // not reflected in Size.
                _size = new System.Windows.Size(ftext.Width, ftext.Height);
                _line = line;
            }

            public System.Windows.Media.FormattedText Text
            {
                get { return _formattedText; }
            }

            public bool IsOutline
            {
                get { return _isOutline; }
            }

            public int TextLength
            {
                get { return _formattedText.Text.Length; }
            }

            public override string ToString()
            {
                return _formattedText.Text;
            }

            /// <summary>
            /// Set by GetFormattedRuns on the final run of each line; LinesCount and the
            /// mixed-style drawing path in Render both depend on it.
            /// </summary>
            public bool IsLineLastRun
            {
                get { return _lineLastRun; }
                set { _lineLastRun = value; }
            }

            public System.Windows.Size Size
            {
                get { return _size; }
            }

            public int Line
            {
                get { return _line; }
            }
        }

        /// <summary>
        /// Runs kept in reading order: line by line, and element by element within a line.
        /// </summary>
        internal class FormattedTextRunList : List<FormattedTextRun>
        {
            public readonly System.Windows.Size _text_block = new System.Windows.Size();

            public FormattedTextRunList() { }

            /// <summary>
            /// Counts lines by counting runs flagged as line-last, so a line that produced no runs
            /// adds nothing to the count.
            /// </summary>
            public int LinesCount
            {
                get
                {
                    int lcount = 0;
                    foreach (FormattedTextRun ftextrun in this)
                    {
                        if (ftextrun.IsLineLastRun)
                        {
                            lcount++;
                        }
                    }

                    return lcount;
                }
            }

            public double GetFullLineWidth(int index)
            {
                if (index < 0 && index >= LinesCount)
                {
                    var size = _text_block;
                    return size.Width;
                }

                double line_width = 0.0;
                // FindAll walks the whole list on each call, so the cost grows with the total
                // number of runs rather than with the runs on one line.
                List<FormattedTextRun> ftrlist = this.FindAll(f => f.Line == index);
                foreach (FormattedTextRun ftextRun in ftrlist)
                {
                    line_width += ftextRun.Size.Width;
                }

                return line_width;
            }
        }
        #endregion

        /// <summary>
        /// Placed before a line break when the line is empty or ends in a space, so that such lines
        /// carry a non-space character into the FormattedText.
        /// </summary>
        private const char ctSpaceFillerChar = (char)28;
        #region Fields
        private StyledText _styledText;
        /// <summary>
        /// Tri-state flag: false means no element is outline, true means every element is, and null
        /// means a mix. Every constructor and the StyledText setter refresh it, and Render uses it
        /// to choose its drawing path.
        /// </summary>
        private System.Nullable<bool> _outlineCharInBlock;
        
        private TextAlignment _horzAlignment;

        private TextVerticalAlignment _vertAlignment;

        /// <summary>
        /// Only ShrinkToFit and AlwaysFit change the scale in GetTextFitTransformHelper; any other
        /// value leaves the scale at 1.
        /// </summary>
        private TextFitMode _fitMode = TextFitMode.ShrinkToFit;

        /// <summary>
        /// When true, height is measured from line height. When false, height comes from glyph
        /// geometry, and Render re-measures a copy that uses '|' as the placeholder character.
        /// </summary>
        private bool _useFullFontHeight = true;

        /// <summary>
        /// When true, layout and drawing use VerticalizedStyledText, which puts one character on
        /// each line, instead of StyledText.
        /// </summary>
        private bool _verticalized;
        private string _waterMarkText;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Alignment fields keep their enum defaults, and the fit mode stays ShrinkToFit.
        /// </summary>
        public DymoTextBlock()
        {
            _styledText = new StyledText();
            _outlineCharInBlock = false;
        }

        public DymoTextBlock(StyledText styledText)
        {
            _styledText = styledText;
            _outlineCharInBlock = ScanForOutlineChar(_styledText);
        }

        /// <summary>
        /// Takes the source's StyledText reference as it is and copies the five layout settings;
        /// the watermark text is not carried over.
        /// </summary>
        public DymoTextBlock(IDymoTextBlock textBlock)
        {
            _styledText = textBlock.StyledText;
            _horzAlignment = textBlock.HorizontalAlignment;
            _vertAlignment = textBlock.VerticalAlignment;
            _fitMode = textBlock.FitMode;
            _useFullFontHeight = textBlock.UseFullFontHeight;
            _verticalized = textBlock.Verticalized;
            _outlineCharInBlock = ScanForOutlineChar(_styledText);
        }

        public DymoTextBlock(StyledText styledText, TextAlignment horzAlign, TextVerticalAlignment vertAlign, 
            TextFitMode fitMode, bool useFullFontHeight, bool verticalized)
        {
            _styledText = styledText;
            _horzAlignment = horzAlign;
            _vertAlignment = vertAlign;
            _fitMode = fitMode;
            _useFullFontHeight = useFullFontHeight;
            _verticalized = verticalized;
            _outlineCharInBlock = ScanForOutlineChar(_styledText); 
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Builds a FormattedText for a single element in the current UI culture, using that
        /// element's typeface, size, color and decorations. Alignment goes through ToTextAlign, so
        /// CenterBlock becomes Left.
        /// </summary>
        private System.Windows.Media.FormattedText GetFormattedTextRun(AttributedStringElement<TextStyle> selement, System.Windows.FlowDirection flow)
        {            
            NumberSubstitution numsub = new NumberSubstitution();
            FontInfo fontInfo = selement.Attributes.FontInfo;
         
            var brush = new SolidColorBrush(selement.Attributes.TextColor);

            System.Windows.Media.FormattedText ft = new System.Windows.Media.FormattedText(selement.String, CultureInfo.CurrentUICulture, flow, fontInfo.Typeface, fontInfo.Size, brush, numsub);
            ft.SetTextDecorations(fontInfo.TextDecorations);
            ft.TextAlignment = ToTextAlign(HorizontalAlignment);
            return ft;
        }

        /// <summary>
        /// Splits the chosen text into lines and makes one run per element. The line index i
        /// advances only after a line that produced at least one run, so empty lines do not use up
        /// an index and run indices stay dense for the per-line baseline table in Render.
        /// </summary>
        private FormattedTextRunList GetFormattedRuns(System.Windows.FlowDirection flowDirection)
        {
            FormattedTextRunList ls = new FormattedTextRunList();

            // Vertical mode measures the one-character-per-line form, matching GetFormattedText.
            StyledText tb = Verticalized ? VerticalizedStyledText : StyledText;
            IEnumerable<Pair<IAttributedString<TextStyle>, TextStyle>> byline = AttributedStringUtils.SeparateToLines(tb);
            int i = 0;
            foreach (Pair<IAttributedString<TextStyle>, TextStyle> p in byline)
            {
                AttributedString<TextStyle> str = new AttributedString<TextStyle>(p.First);
                FormattedTextRun textrun = null;
                foreach (AttributedStringElement<TextStyle> e in str)
                {
                    System.Windows.Media.FormattedText ftext = GetFormattedTextRun(e, flowDirection);
                    textrun = new FormattedTextRun(ftext, i, e.Attributes.FontInfo.IsOutline);
                    ls.Add(textrun);
                }
                // The last run created for this line is the one that gets the line-last flag.
                if (textrun != null)
                {
                    textrun.IsLineLastRun = true;
                    i++;
                }
            }

            return ls;
        }

        /// <summary>
        /// Rewrites each element by dropping '\r', turning each '\n' into "\r\n", and adding the
        /// filler character when a line is empty or ends in a space. For example, "ab \ncd" becomes
        /// "ab " + filler + "\r\ncd". Each element keeps its own attributes.
        /// </summary>
        private StyledTextBuilder NormalizeStyledText(StyledText stext)
        {
            StyledTextBuilder builder = new StyledTextBuilder();
            string fstr = string.Empty;
            foreach (AttributedStringElement<TextStyle> element in stext)
            {
                string str = string.Empty;
                foreach (char c in element.String)
                {
                    if (c != '\r' && c != '\n')
                    {
                        str += c;
                    }
                    else if (c == '\n')
                    {
                        if (str.Length == 0)
                        {
                            // An empty line becomes just the filler followed by a line break, so
                            // the line keeps one character.
                            fstr += ctSpaceFillerChar + "\r\n";
                        }
                        else
                        {
                            // A trailing space gets the filler after it, so the space is no longer
                            // the last character before the break.
                            if (str[str.Length - 1] == ' ')
                            {
                                str += ctSpaceFillerChar;
                            }
                            fstr += str + "\r\n";
                        }
                        str = string.Empty;
                    }
                }
                if (str.Length > 0)
                {
                    fstr += str;
                }
                builder.Append(fstr, element.Attributes);
                fstr = string.Empty;
            }
            return builder;
        }

        /// <summary>
        /// Builds one FormattedText for the whole block. The first element's style is applied to
        /// all of the text, and each later element's style is set over its own range. Line breaks
        /// are normalized the same way as in NormalizeStyledText. Returns null when the normalized
        /// text is empty.
        /// </summary>
        public System.Windows.Media.FormattedText GetFormattedText(System.Windows.FlowDirection flowDirection, char spaceholderChar = ' ')
        {
            System.Windows.Media.FormattedText ft = null;
            StyledText tb;
            if (Verticalized)
            {
                tb = VerticalizedStyledText;
            }
            else
            {
                tb = StyledText;
            }

            StyledTextBuilder builder = new StyledTextBuilder();
            string fstr = string.Empty;
            foreach (AttributedStringElement<TextStyle> element in tb)
            {
                string str = string.Empty;
                foreach (char c in element.String)
                {
                    if (c != '\r' && c != '\n')
                        str += c;
                    else if (c == '\n')
                    {
                        if ((str.Length == 0))
                        {
                            fstr += ctSpaceFillerChar + "\r\n";
                        }
                        else
                        {
                            if (str[str.Length - 1] == ' ')
                                str += ctSpaceFillerChar;
                            fstr += str + "\r\n";
                        }
                        str = string.Empty;
                    }
                }
                if (str.Length > 0)
                {
                    fstr += str;
                }
                builder.Append(fstr, element.Attributes);
                fstr = string.Empty;                
            }

            // The concatenated text of all normalized elements; the offsets used below index into
            // this string.
            fstr = builder.String;
            // When the last character is a space, it is replaced with character code 160 if
            // spaceholderChar is a space, or with spaceholderChar otherwise. The length stays the
            // same, so element offsets still line up.
            if (!string.IsNullOrEmpty(fstr) && fstr.Length - 1 == fstr.LastIndexOf(' '))
            {
                int lastSpacePosition = fstr.LastIndexOf(' ');
                fstr = fstr.Substring(0, lastSpacePosition) + ((spaceholderChar == ' ') ? Convert.ToChar(160) : (char)spaceholderChar);
            }
            if (!string.IsNullOrEmpty(fstr))
            {
                // ch_i is the end of the range that each later element's style covers; toffset is
                // where that element starts.
                int ch_i = fstr.Length;
                int toffset = 0;
                foreach (AttributedStringElement<TextStyle> e in builder)
                {
                    FontInfo fontInfo = e.Attributes.FontInfo;
                    SolidColorBrush brush = new SolidColorBrush(e.Attributes.TextColor);
                    // The first element creates the FormattedText over the entire string in its
                    // own style; every later element only overrides a range.
                    if (ft == null)
                    {
                        // Patch to create only one FormattedText instance to apply font settings to each symbol separately
                        // under one instance of FormattedText

                        // InvalidOperationException on SetFont* methods invocation if text is empty "" and has only \n
                        
                        if (fstr.Length > 0)
                        {
                            // A final '\n' gets the placeholder appended, and ch_i grows by one so
                            // the style ranges below reach the new last character.
                            if (fstr[ch_i - 1] == '\n')
                            {
                                fstr += spaceholderChar;
                                ch_i += 1;
                            }

                            // In vertical mode a final space is swapped for spaceholderChar, which
                            // keeps the length unchanged.
                            if (Verticalized && fstr[ch_i - 1] == ' ')
                            {
                                fstr = fstr.Remove(ch_i - 1);
                                fstr += spaceholderChar;
                            }
                        }

                        NumberSubstitution numsub = new NumberSubstitution();
                        double emSize = fontInfo.Size;
                        // FormattedText rejects em sizes that are not positive, so zero or
                        // negative sizes are clamped to 1 for the base style.
                        if (emSize <= 0)
                        {
                            emSize = 1;
                        }
                        ft = new System.Windows.Media.FormattedText(fstr, CultureInfo.CurrentUICulture, flowDirection, fontInfo.Typeface, emSize, brush, numsub);

                        
                        ft.SetTextDecorations(fontInfo.TextDecorations);
                        // CenterBlock text is laid out left-aligned here;
                        // GetTextAlignTransformHelper then centers the whole block as one unit.
                        switch (HorizontalAlignment)
                        {
                            case TextAlignment.Left:
                            case TextAlignment.CenterBlock: //  In WPF CenterBlock align is Left.
                                ft.TextAlignment = System.Windows.TextAlignment.Left;
                                break;
                            case TextAlignment.Right:
                                ft.TextAlignment = System.Windows.TextAlignment.Right;
                                break;
                            case TextAlignment.Center:
                                ft.TextAlignment = System.Windows.TextAlignment.Center;
                                break;
                        }
                    }
                    else
                    {
                        // Each later element's style is set from its own start to the end of the
                        // string, and the next element overwrites the tail. For elements "ab",
                        // "cd" and "ef", the second sets [2,6) and the third then sets [4,6), so
                        // each style ends up on its own characters.
                        ft.SetFontTypeface(fontInfo.Typeface, toffset, ch_i - toffset);
                        ft.SetFontSize(fontInfo.Size, toffset, ch_i - toffset);
                        ft.SetTextDecorations(fontInfo.TextDecorations, toffset, ch_i - toffset);
                        ft.SetForegroundBrush(brush, toffset, ch_i - toffset);
                    }
                    // Offsets advance by each element's normalized length; the characters appended
                    // above fall inside the last element's range.
                    toffset += e.String.Length;
                }
            }

            return ft;
        }

        /// <summary>
        /// Searches for a font size that fits the text into 98% of the bounds. It scales rtfontSize
        /// by the fit factor, applies the size to txt, re-measures and repeats. It stops when the
        /// width or height error is within one unit, when the factor rounds to exactly 1.00 while
        /// above 1, or after seven passes. Empty text returns the size unchanged.
        /// </summary>
        public double CheckAutoFitFontSize(FormattedText txt, double rtfontSize, Rect nbounds)
        {
            if (!String.IsNullOrEmpty(txt.Text))
            {
                // Shrinks the target area by 2% on each side length; for example, 200×50 becomes
                // 196×49.
                nbounds = new Rect(nbounds.X, nbounds.Y, nbounds.Width * 0.98, nbounds.Height * 0.98);

                double baselineOffset;
                double overhangLeading;
                double overhangTrailing;
                double overhhangAfter;
                Size sztext = GetNaturalSize(txt, out baselineOffset, out overhangLeading, out overhangTrailing,
                                             out overhhangAfter);
                ScaleTransform scaleTransform = GetTextFitTransform(sztext, nbounds);
                // A factor just above 1, such as 1.004, rounds to 1.00, so the current size is
                // kept.
                if (scaleTransform.ScaleX > 1 && Math.Round(scaleTransform.ScaleX, 2) == 1.0)
                {
                    return rtfontSize;
                }

                {
                    rtfontSize = rtfontSize * scaleTransform.ScaleX;
                    int i = 0;

                    while (!double.IsNaN(nbounds.Width) && Math.Abs(sztext.Width - nbounds.Width) > 1 || Math.Abs(sztext.Height - nbounds.Height) > 1)
                    {
                        // This mutates the caller's FormattedText. Because rtfontSize is rescaled
                        // after the measurement, the returned size can be one scaling step past
                        // the size last applied to txt.
                        txt.SetFontSize(rtfontSize);
                        sztext = GetNaturalSize(txt, out baselineOffset, out overhangLeading, out overhangTrailing,
                                                out overhhangAfter);
                        scaleTransform = GetTextFitTransform(sztext, nbounds);
                        if (scaleTransform.ScaleX > 1 && Math.Round(scaleTransform.ScaleX, 2) == 1.0)
                        {
                            break;
                        }

                        {
                            rtfontSize = rtfontSize*scaleTransform.ScaleX;
                        }

                        // i counts from 0, and the check runs before the increment, so the loop
                        // ends on its seventh pass.
                        if (i > 5)
                        {
                            break;
                        }
                        ++i;
                    }
                }
            }

            return rtfontSize;
        }
        #endregion Methods

        /// <summary>
        /// Assigning through this property also writes the mode into every style element through
        /// handleFitmode. The constructors set the field directly and skip that step.
        /// </summary>
        public TextFitMode FitMode
        {
            get { return _fitMode; }
            set 
            { 
                _fitMode = value; // fix for tidl018193
                handleFitmode();
            }
        }

        public bool UseFullFontHeight
        {
            get { return _useFullFontHeight; }
            set { _useFullFontHeight = value; }
        }

        public bool Verticalized
        {
            get { return _verticalized; }
            set { _verticalized = value; }
        }

        /// <summary>
        /// Returns a uniform scale that fits szText into bounds, where a NaN bound dimension means
        /// that axis is unconstrained. ShrinkToFit never goes above 1; AlwaysFit can enlarge. For
        /// example, text 200×40 in bounds 100×50 gives min(0.5, 1.25) = 0.5, and text 50×10 in
        /// 100×30 under AlwaysFit gives min(2, 3) = 2.
        /// </summary>
        protected ScaleTransform GetTextFitTransformHelper(System.Windows.Size szText, Rect bounds)
        {
            double val = 1;
            switch (FitMode)
            {
                case TextFitMode.ShrinkToFit:
                    if (double.IsNaN(bounds.Width))
                    {
                        val = Math.Min(1, bounds.Height / szText.Height);
                    }
                    else if (double.IsNaN(bounds.Height))
                    {
                        val = Math.Min(1, bounds.Width / szText.Width);
                    }
                    else
                    {
                        val = Math.Min(1, Math.Min(bounds.Width / szText.Width, bounds.Height / szText.Height));
                    }
                    break;
                case TextFitMode.AlwaysFit:
                    if (double.IsNaN(bounds.Width))
                    {
                        val = bounds.Height / szText.Height;
                    }
                    else if (double.IsNaN(bounds.Height))
                    {
                        val = bounds.Width / szText.Width;
                    }
                    else
                    {
                        val = Math.Min(bounds.Width / szText.Width, bounds.Height / szText.Height);
                    }
                    break;
            }


            // Zero-sized text with a positive bound gives an infinite ratio, which falls back to
            // an identity scale.
            if (!double.IsInfinity(val))
            {
                return new ScaleTransform(val, val);
            }

            return new ScaleTransform(1, 1);
        }

        public ScaleTransform GetTextFitTransform(FormattedText text, Rect bounds)
        {
            System.Windows.Size sztext = GetNaturalSize(text);
            return GetTextFitTransformHelper(sztext, bounds);
        }

        public ScaleTransform GetTextFitTransform(System.Windows.Size sztext, Rect bounds)
        {
            return GetTextFitTransformHelper(sztext, bounds);
        }

        /// <summary>
        /// Computes the alignment offset in unscaled text coordinates, because Render pushes it
        /// after the scale transform; bounds are therefore divided by the scale. For Right and
        /// Center the offset is the right edge or the midpoint of the bounds, which serves as the
        /// anchor for the matching TextAlignment set on the FormattedText.
        /// </summary>
        protected TranslateTransform GetTextAlignTransformHelper(FormattedText text, Size szText, Rect bounds, ScaleTransform scaleTransform)
        {
            double dOverhangLeading, dOverhangTrailing;
            if (text != null)
            {
                dOverhangLeading = text.OverhangLeading;
                dOverhangTrailing = text.OverhangTrailing;
            }
            else
            {
                dOverhangLeading = dOverhangTrailing = 0;  // in case of empty string 
            }
            double offset_x = 0;

            switch (HorizontalAlignment)
            {
                case TextAlignment.Left:
                    // Left alignment moves the text right by any negative leading overhang, so
                    // glyphs that reach past their advance are not clipped.
                    offset_x = -Math.Min(0, dOverhangLeading);	// fix for tidl012512
                    break;
                case TextAlignment.Right:
                    if (!double.IsNaN(bounds.Width))
                    {
                        offset_x = bounds.Width / scaleTransform.ScaleX + Math.Min(0, dOverhangTrailing);
                    }
                    break;
                case TextAlignment.Center:
                    if (!double.IsNaN(bounds.Width))
                    {
                        offset_x = bounds.Width / (2 * scaleTransform.ScaleX);
                    }
                    break;
                case TextAlignment.CenterBlock:
                    if (!double.IsNaN(bounds.Width))
                    {
                        // CenterBlock text is left-aligned, so it is shifted by half the free
                        // width. For example, bounds 100 wide at scale 0.5 give 200 units; text
                        // 150 wide gives (200 − 150)/2 = 25. Text wider than the bounds is clamped
                        // to 0 and stays at the left.
                        offset_x = Math.Max(0, (bounds.Width / scaleTransform.ScaleX - szText.Width) / 2 - Math.Min(0, dOverhangLeading));
                    }
                    break;
            }

            double offset_y = 0;
            switch (VerticalAlignment)
            {
                case TextVerticalAlignment.Top:
                    offset_y = 0;
                    break;
                case TextVerticalAlignment.Bottom:
                    if (!double.IsNaN(bounds.Height))
                    {
                        offset_y = bounds.Height / scaleTransform.ScaleY - szText.Height;
                    }
                    break;
                case TextVerticalAlignment.Middle:
                    if (!double.IsNaN(bounds.Height))
                    {
                        // In ShrinkToFit the vertical centering offset may go negative, splitting
                        // the overflow between top and bottom. Other modes clamp it at 0, so the
                        // top line stays inside the bounds.
                        if (FitMode == TextFitMode.ShrinkToFit)
                        {
                            offset_y = (bounds.Height / scaleTransform.ScaleY - szText.Height) / 2;
                        }
                        else
                        {
                            offset_y = Math.Max(0, (bounds.Height / scaleTransform.ScaleY - szText.Height) / 2);
                        }
                    }
                    break;
            }

            return new TranslateTransform(offset_x, offset_y);

        }

        /// <summary>
        /// Computes the start point for drawing runs one by one after the alignment translation has
        /// been popped. Runs are drawn left-aligned, so Right and Center subtract the text width;
        /// for example, bounds 100 wide at scale 1 with text 60 wide gives a Center origin X of 20.
        /// Vertically it always centers when the height is known, whatever VerticalAlignment says.
        /// </summary>
        private Point CalcFormattedTextOriginAssumingTransformSetToLeftUpperCorner(FormattedText text, Size szText, Rect bounds, TextAlignment align,
            ScaleTransform scaleTransform, double baseLine, double overhangLead, double overhangTrail)
        {
            Point origin = new Point(0, baseLine);
            switch (align)
            {
                case TextAlignment.Left:
                    origin.X = -Math.Min(0, overhangLead);
                    break;
                case TextAlignment.Right:
                    if (!double.IsNaN(bounds.Width))
                    {
                        origin.X = bounds.Width / scaleTransform.ScaleX + Math.Min(0, overhangTrail) - szText.Width;
                    }
                    break;
                case TextAlignment.Center:
                case TextAlignment.CenterBlock:
                    if (!double.IsNaN(bounds.Width))
                    {
                        origin.X = bounds.Width / (2 * scaleTransform.ScaleX) - szText.Width / 2;
                    }
                    break;
            }

            if (!double.IsNaN(bounds.Height))
            {
                origin.Y = baseLine + (bounds.Height / scaleTransform.ScaleY - szText.Height) / 2;
            }

            return origin;
        }

         public TranslateTransform GetTextAlignTransform(FormattedText text, Rect bounds)
        {
            Size sztext = GetNaturalSize(text);
            ScaleTransform scaleTransform = GetTextFitTransformHelper(sztext, bounds);
            return GetTextAlignTransformHelper(text, sztext, bounds, scaleTransform);
        }

        public TranslateTransform GetTextAlignTransform(FormattedText text, Rect bounds, ScaleTransform scaleTransform)
        {
            return GetTextAlignTransformHelper(text, GetNaturalSize(text), bounds, scaleTransform);
        }

        /// <summary>
        /// When skipSizeCalculation is false, the given szText and scaleTransform are ignored and
        /// both are recomputed from the text.
        /// </summary>
        public TranslateTransform GetTextAlignTransform(FormattedText text, Size szText, Rect bounds, ScaleTransform scaleTransform, bool skipSizeCalculation)
        {
            if (skipSizeCalculation)
            {
                return GetTextAlignTransformHelper(text, szText, bounds, scaleTransform);
            }
            else
            {
                return GetTextAlignTransform(text, bounds);
            }
        }

        public Size GetNaturalSize(FormattedText text)
        {
            double baselineOffset, overhangLeading, overhangTrailing, overhangAfter;
            return GetNaturalSize(text, out baselineOffset, out overhangLeading, out overhangTrailing, out overhangAfter);
        }

        /// <summary>
        /// Measures the text with its alignment forced to Left and restores that alignment in
        /// finally, so the caller's FormattedText keeps its alignment even if measuring throws.
        /// Null text gives a zero size and zero outputs.
        /// </summary>
        public Size GetNaturalSize(FormattedText text, out double baselineOffset, out double overhangLeading, out double overhangTrailing, out double overhangAfter)
        {
            Size sz = new Size();
            baselineOffset = 0;
            overhangLeading = 0;
            overhangTrailing = 0;
            overhangAfter = 0;
            if (text != null)
            {
                System.Windows.TextAlignment aln = text.TextAlignment;
                try
                {
                    //calculate height + offsets caused by left alignment
                    text.TextAlignment = System.Windows.TextAlignment.Left;

                    if (UseFullFontHeight)
                    {
                        baselineOffset = 0;
                        overhangLeading = text.OverhangLeading;
                        overhangTrailing = text.OverhangTrailing;
                        overhangAfter = text.OverhangAfter;
                        // Negative overhangs widen the result; for example, width 100 with leading
                        // −2 and trailing −3 gives 105. Height is the FormattedText line height,
                        // and baselineOffset stays 0.
                        sz = new Size(text.WidthIncludingTrailingWhitespace - Math.Min(0, text.OverhangLeading) - Math.Min(0, text.OverhangTrailing), text.Height);
                    }
                    else
                    {
                        //calculate height for specified font
                        double szTemp = text.Extent;
                        Geometry txtGeometry = text.BuildGeometry(new Point(0,0));
                        if ((txtGeometry != null) && (txtGeometry.Bounds != Rect.Empty)
                            && !Double.IsInfinity(txtGeometry.Bounds.Height))
                        {
                            // The glyph outline height is used when it is larger than Extent and
                            // is a finite, non-empty rectangle.
                            szTemp = Math.Max(txtGeometry.Bounds.Height, text.Extent);
                        }
                        // baselineOffset is the difference between the glyph-based height and the
                        // laid-out height plus the after overhang; Render draws the geometry down
                        // by that amount.
                        baselineOffset = szTemp - (text.Height + text.OverhangAfter);
                        overhangLeading = text.OverhangLeading;
                        overhangTrailing = text.OverhangTrailing;
                        overhangAfter = text.OverhangAfter;
                        // In this branch the trailing term is taken as an absolute value before
                        // the Math.Min, so only a negative leading overhang adds width.
                        sz = new Size(text.WidthIncludingTrailingWhitespace - Math.Min(0, text.OverhangLeading) - Math.Min(0, Math.Abs(text.OverhangTrailing)), szTemp);
                    }

                }
                finally
                {
                    //restore original alignment
                    text.TextAlignment = aln;

                }
              
            }
            return sz;
        }

        public Size GetFittedSize(System.Windows.Media.FormattedText text, Rect bounds)
        {
            return GetFittedSize(text, bounds, false);
        }

        /// <summary>
        /// Returns the natural size multiplied by the fit scale. With both bounds NaN, AlwaysFit
        /// reports an infinite size and other modes report the natural size. bOverhangFix subtracts
        /// OverhangAfter from the height before the scale is computed.
        /// </summary>
        public Size GetFittedSize(System.Windows.Media.FormattedText text, Rect bounds, bool bOverhangFix)
        {
            double baselineOffset, overhangLeading, overhangTrailing, overhangAfter;
            Size sz = GetNaturalSize(text, out baselineOffset, out overhangLeading, out overhangTrailing, out overhangAfter);
            if (double.IsNaN(bounds.Width) && double.IsNaN(bounds.Height))
            {
                if (FitMode == TextFitMode.AlwaysFit)
                {
                    return new Size(double.PositiveInfinity, double.PositiveInfinity);
                }
                else
                {
                    return sz;
                }
            }

            if (bOverhangFix) // convinience
            {
                sz.Height = sz.Height - overhangAfter;
            }

            ScaleTransform st = GetTextFitTransformHelper(sz, bounds);
            return new Size(sz.Width * st.ScaleX, sz.Height * st.ScaleY);
        }

        /// <summary>
        /// Returns where the fitted text lands in outer coordinates: the alignment offset is scaled
        /// back out and added to the bounds origin. For example, an X offset of 25 at scale 0.5
        /// places the rect 12.5 right of bounds.X.
        /// </summary>
        public Rect GetFittedRect(FormattedText text, Rect bounds)
        {
            Size sztext = GetNaturalSize(text);
            if (double.IsNaN(bounds.Width) && double.IsNaN(bounds.Height))
            {
                if (FitMode == TextFitMode.AlwaysFit)
                {
                    return new Rect(bounds.X, bounds.Y, double.PositiveInfinity, double.PositiveInfinity);
                }
                else
                {
                    return new Rect(bounds.X, bounds.Y, sztext.Width, sztext.Height);
                }
            }

            ScaleTransform st = GetTextFitTransformHelper(sztext, bounds);

            TranslateTransform translateTransform = GetTextAlignTransformHelper(text, sztext, bounds, st);
            return new Rect(new Point(bounds.X + (translateTransform.X * st.ScaleX), bounds.Y + (translateTransform.Y * st.ScaleY)),
                new Size(sztext.Width * st.ScaleX, sztext.Height * st.ScaleY));

        }

        /// <summary>
        /// Writes the current fit mode into each element's attributes in place. Null elements are
        /// skipped, and nothing happens when Elements is null.
        /// </summary>
        internal void handleFitmode()
        {
            if (StyledText.Elements != null)
            {
                foreach (AttributedStringElement<TextStyle> e in StyledText.Elements) // trying not to use clone method
                {
                    if (e != null)
                    {
                        e.Attributes.setFitmode(_fitMode);
                    }
                }
            }
        }

        #region Render
        /// <summary>
        /// Draws nothing when neither bound dimension is known; otherwise builds the text with the
        /// default placeholder and delegates.
        /// </summary>
        public void Render(DrawingContext dc, Rect bounds, System.Windows.FlowDirection flowDirection, bool isPrinting)
        {
            if (double.IsNaN(bounds.Width) && double.IsNaN(bounds.Height))
                return;

            FormattedText ftext = GetFormattedText(flowDirection);                                        

            Render(dc, bounds, flowDirection, isPrinting, ftext);
        }

        public void Render(DrawingContext dc, Rect bounds, System.Windows.FlowDirection flowDirection, bool isPrinting, FormattedText text)
        {
            // With no text, not printing and a watermark set, the styled text is swapped for the
            // watermark in gray italic to build the FormattedText. StyledText is then set to an
            // empty instance rather than the previous one, and the setter resets the outline flag
            // to false.
            if (text == null && !isPrinting && !string.IsNullOrEmpty(WaterMarkInstructionText))
            {
                StyledText = new StyledText(WaterMarkInstructionText,
                    new TextStyle(new FontInfo("Arial", 12, FontInfo.Style.Italic, true), System.Windows.Media.Colors.Gray));
                text = GetFormattedText(flowDirection);
                StyledText = new StyledText();
            }

            if (text != null)
            {
                // Counts every push so the finally block pops exactly that many, even when an
                // exception interrupts the sequence part way.
                int nClipCount = 0;
                try
                {
                    // The clip uses outer coordinates; after the translation, all later transforms
                    // and drawing are relative to the top-left corner of the bounds.
                    dc.PushClip(new RectangleGeometry(bounds));
                    ++nClipCount;

                    dc.PushTransform(new TranslateTransform(bounds.Left, bounds.Top));
                    ++nClipCount;

                    // FormattedText baselineOffset calc
                    double baselineOffset, overhangLeading, overhangTrailing, overhangAfter;
                    Size szText = GetNaturalSize(text, out baselineOffset, out overhangLeading, out overhangTrailing, out overhangAfter);

                    ScaleTransform scaleTransform = GetTextFitTransformHelper(szText, bounds);
                    // In glyph-height mode the scale and baselineOffset come from a copy built
                    // with '|' as the placeholder, while the original text is still the one drawn.
                    if (!UseFullFontHeight)
                    {
                        FormattedText fText = GetFormattedText(flowDirection, '|');
                        szText = GetNaturalSize(fText, out baselineOffset, out overhangLeading, out overhangTrailing, out overhangAfter);
                        scaleTransform = GetTextFitTransformHelper(szText, bounds);
                    }

                    dc.PushTransform(scaleTransform);
                    ++nClipCount;

                    if (flowDirection == System.Windows.FlowDirection.RightToLeft)
                    {
                        // Parsing will return right-to-left for things like numbers, but we won't have the font support here, just mirror them for now
                        double scaleX = -1;
                        double scaleY = 1;
                        TranslateTransform translateTransform = GetTextAlignTransformHelper(text, szText, bounds, scaleTransform);
                        // The mirror and the alignment offset are combined into one matrix, so
                        // this branch also accounts for exactly one push.
                        dc.PushTransform(new MatrixTransform(scaleX, 0.0, 0.0, scaleY, translateTransform.X, translateTransform.Y));
                    }
                    else
                    {
                        dc.PushTransform(GetTextAlignTransformHelper(text, szText, bounds, scaleTransform));
                    }
                    ++nClipCount;
                    // A non-null flag means a uniform block: every element is filled, or every
                    // element is outline, so the whole FormattedText is drawn as one geometry.
                    if (IsAnyOutlineStyleCharacterInTheBlock != null)
                    {
                        if (!IsAnyOutlineStyleCharacterInTheBlock.Value)
                        {
                            // Text ending in a space is rebuilt from StyledText with a space
                            // placeholder, which replaces the passed-in text.
                            if (text != null && text.Text.Contains(" ") && text.Text.Length - 1 == text.Text.LastIndexOf(' '))
                            {
                                text = GetFormattedText(flowDirection, ' ');    // to apply last space correction
                            }
                            // The geometry is moved down by baselineOffset, which is non-zero only
                            // in glyph-height mode.
                            var textgeometry = text.BuildGeometry(new Point(0, baselineOffset));
                            var blackbrush = (SolidColorBrush)Brushes.Black;
                            Pen pen = null;
                            // The fill uses the first element's color for the whole block, or
                            // black when there are no elements.
                            if (StyledText.Elements != null && StyledText.Elements.Count() > 0)
                            {
                                blackbrush = new SolidColorBrush(StyledText.Elements.First().Attributes.TextColor);
                            }
                            dc.DrawGeometry(blackbrush, pen, textgeometry);
                        }
                        else
                        {
                            // Outline blocks are stroked with a 1-unit black pen and left
                            // unfilled; the pen width sits under the scale transform, so it scales
                            // with the text.
                            var textgeometry = text.BuildGeometry(new Point(0, baselineOffset));
                            dc.DrawGeometry(null, new Pen(Brushes.Black, 1), textgeometry);
                        }
                    }
                    else // fix for tidl013563 -text block with mixed bold/outline styles
                    {
                        // Mixed outline and filled styles: each run is drawn separately so that
                        // each can be filled or stroked on its own.
                        FormattedTextRunList runlist = GetFormattedRuns(flowDirection);
                        double linelastbaseline = -1;
                        Dictionary<int, double> dLineLastBaseline = new Dictionary<int, double>();
                        int jj = 0;
                        // First pass: records the largest run baseline on each line, keyed by line
                        // index in the same order as the runs' Line values.
                        foreach (FormattedTextRun r in runlist)
                        {
                            if (r.Text.Baseline > linelastbaseline)
                            {
                                linelastbaseline = r.Text.Baseline;
                            }
                            if (r.IsLineLastRun)
                            {
                                dLineLastBaseline.Add(jj, linelastbaseline);
                                ++jj;
                                linelastbaseline = -1;
                            }
                        }
                        Point oorigin;
                        // Run drawing needs a left-aligned origin. For non-Left alignment the
                        // alignment translation is popped and the origin is computed directly, and
                        // the counter drops so the finally block does not pop too far.
                        if (HorizontalAlignment != TextAlignment.Left) // resetting translate for being rendered with neccessary adjustments
                        {
                            dc.Pop();
                            --nClipCount;
                            oorigin = CalcFormattedTextOriginAssumingTransformSetToLeftUpperCorner(text, szText, bounds, HorizontalAlignment, scaleTransform, baselineOffset, overhangLeading, overhangTrailing);
                        }
                        else
                        {
                            oorigin = new Point(0, baselineOffset);
                        }
                        Point origin = oorigin;
                        jj = 0;
                        foreach (FormattedTextRun r in runlist)
                        {
                            // A run's FormattedText may carry Right or Center alignment from
                            // GetFormattedTextRun; forcing Left makes the origin X its left edge.
                            r.Text.TextAlignment = System.Windows.TextAlignment.Left;
                            Point neworigin = new Point(origin.X, origin.Y);
                            // Each run is moved down by the gap between the line's largest
                            // baseline and its own. For example, a line maximum of 20 and a run
                            // baseline of 14 shift the run by 6, so mixed sizes share a baseline.
                            neworigin.Y = (origin.Y + (dLineLastBaseline[jj] - r.Text.Baseline));
                            if (r.IsOutline)
                            {
                                Geometry run_geometry = r.Text.BuildGeometry(neworigin);
                                dc.DrawGeometry(null, new Pen(Brushes.Black, 1), run_geometry);
                            }
                            else
                            {
                                Geometry run_geometry = r.Text.BuildGeometry(neworigin);
                                // Filled runs are drawn black; the brush inside the run's
                                // FormattedText is not used, because only its geometry is drawn.
                                dc.DrawGeometry(Brushes.Black, null, run_geometry);
                            }
                            if (r.IsLineLastRun)
                            {
                                // A new line returns X to the line start and moves Y down by the
                                // previous line's largest baseline.
                                origin.X = oorigin.X;
                                origin.Y += dLineLastBaseline[jj];
                                ++jj;
                            }
                            else
                            {
                                // The next run on the same line starts after this run's width,
                                // including trailing spaces.
                                origin.X += r.Text.WidthIncludingTrailingWhitespace;
                            }
                        }
                    }
                }
                finally
                {
                    // Pops the pushed transforms and the clip in reverse order, leaving the
                    // DrawingContext stack as it was found.
                    for (int i = nClipCount; i > 0; --i)
                    {
                        dc.Pop();
                    }
                }
            }
        }
        #endregion Render

        
        #region IEquatable<DymoTextBlock> Members

        /// <summary>
        /// Returns true for the same reference and false for null. Otherwise it compares the five
        /// layout fields and the styled text through StyledText.Equals; the watermark and the
        /// outline flag are not compared.
        /// </summary>
        public bool Equals(DymoTextBlock other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other == null)
                return false;

            return (_horzAlignment == other._horzAlignment)
                && (_vertAlignment == other._vertAlignment)
                && (_fitMode == other._fitMode)
                && (_useFullFontHeight == other._useFullFontHeight)
                && (_verticalized == other._verticalized)
                && (_styledText.Equals(other._styledText));
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// CloneObject lets a subclass supply an instance of its own type. The clone gets the same
        /// StyledText reference through the setter, which recomputes the outline flag, and the
        /// FitMode setter writes the mode into those shared styles. The watermark is not copied.
        /// </summary>
        public object Clone()
        {
            DymoTextBlock other = CloneObject();
            other.StyledText = StyledText;
            other.HorizontalAlignment = HorizontalAlignment;
            other.VerticalAlignment = VerticalAlignment;
            other.FitMode = FitMode;
            other.UseFullFontHeight = UseFullFontHeight;
            other.Verticalized = Verticalized;
            return other;
        }

        protected virtual DymoTextBlock CloneObject()
        {
            return new DymoTextBlock();
        }
		#endregion
        
        #region Styled text stuff
        /// <summary>
        /// Null is replaced by an empty StyledText, and every assignment rescans for outline
        /// styles.
        /// </summary>
        public StyledText StyledText
        {
            get { return _styledText; }
            set
            {
                if (value != null)
                {
                    _styledText = value;
                }
                else
                {
                    _styledText = new StyledText();
                }
                _outlineCharInBlock = ScanForOutlineChar(_styledText);
            }
        }

        private System.Nullable<bool> IsAnyOutlineStyleCharacterInTheBlock
        {
            get { return _outlineCharInBlock; }
        }

        /// <summary>
        /// Counts elements rather than single characters. Empty text gives false. With three
        /// elements, none outline gives false, all three gives true, and one or two gives null.
        /// </summary>
        private static System.Nullable<bool> ScanForOutlineChar(StyledText stext)
        {
            if (stext.IsEmpty)
            {
                return false;
            }
            int numChars = 0;
            int numOutlnChars = 0;
            foreach (AttributedStringElement<TextStyle> charstyle in stext)
            {
                TextStyle style = charstyle.Attributes;
                if (style.FontInfo.IsOutline)
                {
                    ++numOutlnChars;
                }
                ++numChars;
            }

            if (numOutlnChars == 0)
            {
                return false;
            }
            else if (numOutlnChars != numChars) // mixed mode
            {
                return null;
            }

            return true;
        }

        /// <summary>
        /// Removes trailing '\r' and '\n'; for example, "ab\r\n\n" becomes "ab". A string made only
        /// of line breaks, or an empty string, comes back unchanged because i reaches −1.
        /// </summary>
        protected string StripTrailingLineBreak(string str)
        {
            int i = str.Length - 1;
            for (; i >= 0; --i)
            {
                if (str[i] != '\r' && str[i] != '\n')
                {
                    break;
                }
            }

            if (i >= 0)
            {
                return str.Substring(0, i + 1);
            }

            return str;
        }

        protected string StripAllLineBreaks(string str)
        {
            string res = string.Empty;
            foreach (char c in str)
            {
                if (c != '\r' && c != '\n')
                    res += c;
            }
            return res;
        }

        /// <summary>
        /// Builds the vertical form on each call. Per element, "\r\n\r\n" pairs are removed, the
        /// remaining breaks are stripped, and a "\r\n" follows every character; for example,
        /// "ab\r\nc" becomes "a\r\nb\r\nc\r\n". Only the last element loses its final break,
        /// through RemoveLast and re-append.
        /// </summary>
        protected StyledText GetVerticalizedStyledText()
        {
            StyledTextBuilder builder = new StyledTextBuilder();
            foreach (AttributedStringElement<TextStyle> elemtext in _styledText.Elements)
            {
                string tr = string.Empty;
                    foreach (char c in StripAllLineBreaks(elemtext.String.Replace("\r\n\r\n", "")))
                    {
                        tr += c + "\r\n";

                    }
                builder.Append(tr, elemtext.Attributes);
            }
            AttributedStringElement<TextStyle> e = builder.RemoveLast();
            if (e != null)
            {
                builder.Append(StripTrailingLineBreak(e.String), e.Attributes);
            }
            return builder.StyledText;
        }

        /// <summary>
        /// Turns the vertical form back into horizontal text by removing each "\r\n"; for example,
        /// "a\r\nb" becomes "ab". It assigns through the StyledText setter, so the outline flag is
        /// refreshed.
        /// </summary>
        protected void SetVerticalizedStyledText(StyledText styledText)
        {
            StyledTextBuilder builder = new StyledTextBuilder();
            foreach (AttributedStringElement<TextStyle> e in styledText.Elements)
            {
                builder.Append(e.String.Replace("\r\n", ""), e.Attributes);
            }
            StyledText = builder.StyledText;
        }

        public StyledText VerticalizedStyledText
        {
            get { return GetVerticalizedStyledText(); }
            set { SetVerticalizedStyledText(value); }
        }
        #endregion Styled text stuff

        #region CreateStyledText with spaces, line breaks, etc.
        /// <summary>
        /// Returns one style per line: the style in effect at that line's first character.
        /// currentTextStyle holds the style that opened the current line. The first '\n' in an
        /// element closes that line, and each further '\n' closes a line that began inside the
        /// element. For elements "A\nB"(s1) and "C\n"(s2), the lines are "A", "BC" and "", giving
        /// [s1, s1, s2].
        /// </summary>
        public static IEnumerable<TextStyle> TextStylesByLine(StyledText styledText)
        {
            List<TextStyle> textStyles = new List<TextStyle>();
            // Get the styles of the 1st character in each line
            TextStyle currentTextStyle = null;
            TextStyle previousTextStyle = null;
            bool bLastIsNewLine = false;
            foreach (AttributedStringElement<TextStyle> textElement in styledText.Elements)
            {
                // Reset for each element, so after the loop it reflects only whether the last
                // element ended with '\n'.
                bLastIsNewLine = false;
                // If this is the 1st line of text, 
                // or if the previous run n length ended with a \n,
                // then get the style of the first character in the run
                if (currentTextStyle == null)
                {
                    currentTextStyle = textElement.Attributes;
                }

                int nNewlines = 0;
                int indexOfNewLine = textElement.String.IndexOf('\n');
                while (indexOfNewLine >= 0)
                {
                    nNewlines++;
                    bLastIsNewLine = (indexOfNewLine == textElement.String.Length-1);
                    indexOfNewLine = textElement.String.IndexOf('\n', indexOfNewLine + 1);
                }
                if (nNewlines > 0)
                {
                    // add enough styles for the \ns
                    textStyles.Add(currentTextStyle);
                    nNewlines--;
                    for (; nNewlines > 0; --nNewlines)
                    {
                        textStyles.Add(textElement.Attributes);
                    }

                    // if this text element ended with a \n, remember it and get the attributes from the next one
                    if (bLastIsNewLine)
                    {
                        // An element ending in '\n' leaves the next line's style open, and the
                        // next element fills it in.
                        currentTextStyle = null;
                    }
                    else
                    {
                        currentTextStyle = textElement.Attributes;
                    }
                }
                previousTextStyle = textElement.Attributes;
            }
            // Text ending in a newline has a trailing empty line, which takes the last element's
            // style.
            if (bLastIsNewLine && previousTextStyle != null)
            {
                currentTextStyle = previousTextStyle;
            }
            if (currentTextStyle != null)
            {
                textStyles.Add(currentTextStyle);
            }

            return textStyles;
        }

        public static StyledText ApplyTextStyles(IEnumerable<TextStyle> textStylesByLine, string text, TextStyle defaultTextStyle)
        {
            StyledTextBuilder builder = new StyledTextBuilder();
            if (textStylesByLine != null)
            {
                // Create the list of attributed strings
                List<TextStyle> textStyles = new List<TextStyle>(textStylesByLine);

                if (textStyles.Count > 0)
                {
                    TextStyle currentTextStyle = textStyles[0]; // we checked count > 0
                    List<string> lines = Tools.SeparateStringToLines(text);
                    if(lines.Count > 0 && currentTextStyle != null)
                    {
                        string str = string.Empty;            
                        int nTextStylesIndex = 0;
                        for (int i = 0; i < lines.Count; ++i)
                        {
                            string line = lines[i];
                      
                            if (textStyles[nTextStylesIndex] != currentTextStyle)
                            {
                                builder.Append(str, currentTextStyle);
                                str = string.Empty;
                            }

                            if (i < lines.Count - 1)
                            {
                                str += line + "\r\n";
                            }
                            else
                            {
                                str += line;
                            }

                            if (nTextStylesIndex < textStyles.Count - 1)
                            {
                                // The post-increment keeps currentTextStyle one entry behind the
                                // index, so a pending group is flushed with the style of its own
                                // lines.
                                currentTextStyle = textStyles[nTextStylesIndex++];
                            }
                            else
                            {
                                currentTextStyle = textStyles[textStyles.Count - 1];
                            }

                        }
                        // When the final group is empty, it becomes a line break so the last style
                        // still produces an element.
                        if (string.IsNullOrEmpty(str))
                        {
                            str = "\r\n";
                        }
                        builder.Append(str, currentTextStyle);
                    }
                }
            }
            // Used when there are no styles, the first style is null, or the text yields no lines.
            if (builder.IsEmpty)
            {
                builder.Append(text, defaultTextStyle);
            }
            return builder.StyledText;
        }

        /// <summary>
        /// Wraps each FontInfo in a TextStyle that shares one color, then applies them line by line
        /// with the same fallback rules.
        /// </summary>
        public static StyledText ApplyTextStyles(IEnumerable<FontInfo> fontInfosByLine, System.Windows.Media.Color textColor, string text, TextStyle defaultTextStyle)
        {
            // Create the list of textstyles
            List<TextStyle> textStyles = new List<TextStyle>();
            if (fontInfosByLine != null)
            {
                foreach (FontInfo f in fontInfosByLine)
                {
                    textStyles.Add(new TextStyle(f, textColor));
                }
            }

            return ApplyTextStyles(textStyles, text, defaultTextStyle);
        }
        #endregion CreateStyledText with spaces, line breaks, etc.

        /// <summary>
        /// Right and Center map directly; every other value, including CenterBlock, becomes Left.
        /// </summary>
        private static System.Windows.TextAlignment ToTextAlign(TextAlignment talign)
        {
            switch (talign)
            {
                case TextAlignment.Right:
                    return System.Windows.TextAlignment.Right;
                case TextAlignment.Center:
                    return System.Windows.TextAlignment.Center;
            }
            return System.Windows.TextAlignment.Left;
        }

        /// <summary>
        /// Text that Render shows in gray italic when there is no text and the output is not for
        /// printing.
        /// </summary>
        public string WaterMarkInstructionText
        {
            get { return _waterMarkText; }
            set { _waterMarkText = value; }
        }

        public TextAlignment HorizontalAlignment
        {
            get { return _horzAlignment; }
            set { _horzAlignment = value; }
        }

        public TextVerticalAlignment VerticalAlignment
        {
          get { return _vertAlignment; }
          set { _vertAlignment = value; }
        }

    }
}
