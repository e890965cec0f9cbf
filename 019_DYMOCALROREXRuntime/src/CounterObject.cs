/*
 * Renders a counter as text and keeps its value across print jobs. The shown value is Current plus
 * Increment for each copy already rendered in the current job; ToText pads it with zeros when
 * asked and wraps it in PreText and PostText. While printing, each rendered part bumps a private
 * copy count. UpdateCurrentAfterPrinting then moves Current forward and clears that count, so the
 * next job continues from where this one ended. Settings are read from and written to XML under
 * the tag constants.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Xml.Serialization;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Text object showing PreText + counter value + PostText. The value starts at Start; while a
    /// label is printed each printed copy shows the next value, and after printing
    /// Label.UpdateCounters advances Current by the copies printed.
    /// </summary>
    [SerializationName("CounterObject")]
    public class CounterObject : TextBasedObject, IEquatable<CounterObject>
    {
        #region private fields
        /// <summary>
        /// Font is held apart from the text block's styles; the font setters below copy the first
        /// style's font back here so the two agree.
        /// </summary>
        private FontInfo _font;
        private string _pretext = string.Empty;
        private string _posttext = string.Empty;
        private int _start = 1;
        private int _current = 1;
        private int _increment = 1;
        private int _formatWidth;
        private bool _useLeadingZeros;
        /// <summary>
        /// Counts the copies rendered during the current print job. It is not serialized, compared
        /// or cloned, and UpdateCurrentAfterPrinting resets it to zero.
        /// </summary>
        private int _printedCopies;
        #endregion

        #region Serialize-Deserialize constants
        private const string FontTag = "Font";
        private const string PreTextTag = "PreText";
        private const string PostTextTag = "PostText";
        private const string StartTag = "Start";
        private const string CurrentTag = "Current";
        private const string IncrementTag = "Increment";
        private const string FormatWidthTag = "FormatWidth";
        private const string UseLeadingZerosTag = "UseLeadingZeros";
        #endregion

        #region Constructors and serialization

        /// <summary>
        /// A parameterless constructor, as XmlSerializer needs; it leaves Font unset.
        /// </summary>
        private CounterObject()
            : base(string.Empty)
        {
        }

        public CounterObject(string name)
            : base(name)
        {
            _font = CALROREXDefaults.LabelObjectFont;
        }

        public CounterObject(XmlRetriever xmlRetriever)
            : base(xmlRetriever)
        {
            _font = xmlRetriever.AsFontInfo(FontTag);
            _pretext = xmlRetriever.AsString(PreTextTag);
            _posttext = xmlRetriever.AsString(PostTextTag);
            _start = xmlRetriever.AsInt(StartTag);
            // If Current is missing from the XML it falls back to Start, so the counter begins at
            // its start value.
            _current = xmlRetriever.AsInt(CurrentTag, _start);
            _increment = xmlRetriever.AsInt(IncrementTag);
            _formatWidth = xmlRetriever.AsInt(FormatWidthTag);
            _useLeadingZeros = xmlRetriever.AsBool(UseLeadingZerosTag);
        }

        public override void Serialize(XmlComposer xmlComposer)
        {
            base.Serialize(xmlComposer);
            // Elements are written in the same order as the properties' XmlElement Order values, 0
            // to 7.
            xmlComposer.Add(FontTag, _font);
            xmlComposer.Add(PreTextTag, _pretext);
            xmlComposer.Add(PostTextTag, _posttext);
            xmlComposer.Add(StartTag, _start);
            xmlComposer.Add(CurrentTag, _current);
            xmlComposer.Add(IncrementTag, _increment);
            xmlComposer.Add(FormatWidthTag, _formatWidth);
            xmlComposer.Add(UseLeadingZerosTag, _useLeadingZeros);
        }
        #endregion

        #region Properties
        protected override void SetFontName(string value)
        {
            base.SetFontName(value);
            // Once the base class has changed the style, the resulting font is read back, so a
            // later Serialize or clone keeps the change.
            _font = GetFirstTextStyle().FontInfo;
        }

        protected override void SetFontSizeInPoints(double value)
        {
            base.SetFontSizeInPoints(value);
            _font = GetFirstTextStyle().FontInfo;
        }

        protected override void SetFontStyle(FontInfo.Style value)
        {
            base.SetFontStyle(value);
            _font = GetFirstTextStyle().FontInfo;
        }

        [XmlElement(Order = 0)]
        public FontInfo Font
        {
            get { return _font; }
            set { _font = value; }
        }

        [XmlElement(Order = 1)]
        public string PreText
        {
            get { return _pretext; }
            set { _pretext = value; }
        }

        [XmlElement(Order = 2)]
        public string PostText
        {
            get { return _posttext; }
            set { _posttext = value; }
        }

        /// <summary>
        /// Setting Start also restarts the counter at that value.
        /// </summary>
        [XmlElement(Order = 3)]
        public int Start
        {
            get { return _start; }
            set { _start = value; _current = value; }
        }

        [XmlElement(Order = 4)]
        public int Current
        {
            get { return _current; }
            set { _current = value; }
        }

        [XmlElement(Order = 5)]
        public int Increment
        {
            get { return _increment; }
            set { _increment = value; }
        }

        [XmlElement(Order = 6)]
        public int FormatWidth
        {
            get { return _formatWidth; }
            set { _formatWidth = value; }
        }

        [XmlElement(Order = 7)]
        public bool UseLeadingZeros
        {
            get { return _useLeadingZeros; }
            set { _useLeadingZeros = value; }
        }
        #endregion

        public void UpdateCurrentAfterPrinting(int totalPrintCopies)
        {
            // For example, Current 5, Increment 2 and 3 copies give 11. Clearing the copy count
            // makes the next render show 11 again rather than 11 plus earlier copies.
            _current += totalPrintCopies * _increment;
            _printedCopies = 0;
        }

        protected override LabelObject CloneWidget()
        {
            var clone = new CounterObject(Name)
            {
                HorizontalAlignment = HorizontalAlignment,
                VerticalAlignment = VerticalAlignment,
                FitMode = FitMode,
                UseFullFontHeight = UseFullFontHeight,
                Verticalized = Verticalized,
                Font = Font,
                PreText = PreText,
                PostText = PostText,
                Start = Start,
                Increment = Increment,
                FormatWidth = FormatWidth,
                UseLeadingZeros = UseLeadingZeros
            };
            // Current is set after the initializer because setting Start also resets Current;
            // without this step the clone would restart at Start.
            clone.Current = Current;
            return clone;
        }

        public bool Equals(CounterObject other)
        {
            // The per-job copy count is left out, so two counters compare equal mid-print when
            // their settings match.
            return other != null &&
                EqualsBase(other) &&
                Font.Equals(other.Font) &&
                PreText == other.PreText &&
                PostText == other.PostText &&
                Start == other.Start &&
                Current == other.Current &&
                Increment == other.Increment &&
                FormatWidth == other.FormatWidth &&
                UseLeadingZeros == other.UseLeadingZeros;
        }

        #region layout
        public override Size GetContentSize(RenderParams renderParams)
        {
            // The size is measured for the value that will be rendered next, so the layout follows
            // the digit count, for example going from 9 to 10.
            textBlock.StyledText = new StyledText(ToText(_current + _printedCopies * _increment), new TextStyle(_font, ForegroundColor));
            return base.GetContentSize(renderParams);
        }

        /// <summary>
        /// Each printed copy shows the next value.
        /// </summary>
        public override void RenderOnePart(RenderParams renderParams)
        {
            textBlock.StyledText = new StyledText(ToText(_current + _printedCopies * _increment), new TextStyle(_font, ForegroundColor));
            base.RenderOnePart(renderParams);
            // Only printing advances the count; preview and screen renders keep showing the same
            // value.
            if (renderParams.IsPrinting)
                _printedCopies++;
        }
        #endregion

        [XmlIgnore]
        public override IText TextData
        {
            // Reading gives only the stored Current, without the per-job copy offset.
            get { return new TextData(ToText(_current)); }
            // Text written through TextData goes into PreText, as for DateTimeObject.
            set { PreText = value.Text; }
        }

        private string ToText(int value)
        {
            // Uses the invariant culture so digits never take local formatting. PadLeft leaves the
            // number alone when FormatWidth is not larger than its length; 7 with width 3 gives
            // "007".
            string number = value.ToString(CultureInfo.InvariantCulture);
            if (_useLeadingZeros)
                number = number.PadLeft(_formatWidth, '0');
            return _pretext + number + _posttext;
        }
    }
}
