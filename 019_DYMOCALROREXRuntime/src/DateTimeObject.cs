/*
 * Holds a label object that shows the current date, optionally followed by the time, between fixed
 * pre-text and post-text. ToText builds that string from DateTime.Now each time it is called,
 * using the chosen DateFormat and the object culture, which falls back to the current culture when
 * none is set. Measuring, rendering, TextData and StyledText all go through ToText, so the shown
 * value follows the clock. State is saved through the XmlComposer/XmlRetriever pair keyed by the
 * tag constants, and the public properties also carry XmlSerializer attributes for the same data.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Xml.Serialization;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    [SerializationName("DateTimeObject")]
    public class DateTimeObject : TextBasedObject, IEquatable<DateTimeObject>
    {
        #region private fields
        private bool _includeTime;
        private bool _use24HourFormat;
        private FontInfo _font;
        private DateFormat _format;
        private string _pretext = string.Empty;
        private string _posttext = string.Empty;
        /// <summary>
        /// Null means the text follows CultureInfo.CurrentCulture at format time; a non-null value
        /// pins the object to that culture and is the only case written out by Serialize.
        /// </summary>
        private CultureInfo _culture;
        #endregion

        #region Serialize-Deserialize constants
        /// <summary>
        /// Serialize writes these tags and the XmlRetriever constructor reads them; the XmlElement
        /// names on Format, IncludeTime and Use24HourFormat use the same strings.
        /// </summary>
        private const string FormatTag = "DateTimeFormat";
        private const string FontTag = "Font";
        private const string PreTextTag = "PreText";
        private const string PostTextTag = "PostText";
        private const string IncludeTimeTag = "IncludeTime";
        private const string Use24HourFormatTag = "Use24HourFormat";
        private const string CultureTag = "Culture";
        #endregion

        #region Constructors and serialization

        /// <summary>
        /// Leaves _font null and _format at the enum's default value, with the culture unset; only
        /// pre-text and post-text get values, from their field initializers.
        /// </summary>
        private DateTimeObject()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// Defaults to the label font and the long weekday-month-day-year format, with no time and
        /// no pinned culture.
        /// </summary>
        public DateTimeObject(string name)
            : base(name)
        {
            _font = CALROREXDefaults.LabelObjectFont;
            _format = DateFormat.WeekdayLongMonthDayLongYear;
            _pretext = string.Empty;
            _posttext = string.Empty;
            _includeTime = false;
            _use24HourFormat = false;
        }

        public DateTimeObject(string name,
            TextAlignment horizontalAlignment, TextVerticalAlignment verticalAlignment, TextFitMode fitMode, bool useFullFontHeight, bool verticalized,
            FontInfo font, DateFormat format, string cultureInfoName, string preText, string postText, bool includeTime, bool use24HourFormat)
            : base(name, horizontalAlignment, verticalAlignment, fitMode, useFullFontHeight, verticalized)
        {
            //specific
            _font = font;
            _format = format;
            _posttext = postText;
            _pretext = preText;
            _use24HourFormat = use24HourFormat;
            _includeTime = includeTime;

            //culture
            if (!string.IsNullOrEmpty(cultureInfoName) && cultureInfoName != CultureInfo.CurrentCulture.Name)
            {
                // Reached only for a non-empty name that differs from the current culture's name;
                // a matching name leaves the object unpinned, and an invalid name is traced and
                // ignored rather than thrown.
                TrySetObjectCulture(cultureInfoName);
            }

        }

        /// <summary>
        /// Reads the tags that Serialize writes, after the base class has read its own.
        /// </summary>
        public DateTimeObject(XmlRetriever xmlRetriever)
            : base(xmlRetriever)
        {
            _format = xmlRetriever.AsEnum<DateFormat>(FormatTag);
            _font = xmlRetriever.AsFontInfo(FontTag);
            _pretext = xmlRetriever.AsString(PreTextTag);
            _posttext = xmlRetriever.AsString(PostTextTag);
            _includeTime = xmlRetriever.AsBool(IncludeTimeTag);
            _use24HourFormat = xmlRetriever.AsBool(Use24HourFormatTag);
            // The culture element is optional, so data saved without one loads unpinned.
            if (xmlRetriever.Root[CultureTag] != null)
            {
                var cultureName = xmlRetriever.AsString(CultureTag);
                // A whitespace-only name counts as absent.
                if (!string.IsNullOrEmpty(cultureName.Trim()))
                {
                    TrySetObjectCulture(cultureName);
                }
            }
        }

        /// <summary>
        /// Base fields are written first, then the tags in a fixed order; the culture is written
        /// only when it is pinned.
        /// </summary>
        public override void Serialize(XmlComposer xmlComposer)
        {
            base.Serialize(xmlComposer);
            xmlComposer.Add(FormatTag, _format.ToString());
            xmlComposer.Add(FontTag, _font);
            xmlComposer.Add(PreTextTag, _pretext);
            xmlComposer.Add(PostTextTag, _posttext);
            xmlComposer.Add(IncludeTimeTag, _includeTime);
            xmlComposer.Add(Use24HourFormatTag, _use24HourFormat);
            if (_culture != null)
            {
                xmlComposer.Add(CultureTag, _culture.Name);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Used for every format call, so an unpinned object formats with whatever culture is
        /// current at render time.
        /// </summary>
        private CultureInfo ObjectCulture
        {
            get { return _culture == null ? CultureInfo.CurrentCulture : _culture; }
        }

        /// <summary>
        /// Returns an empty string when unpinned, not the current culture's name.
        /// </summary>
        [XmlIgnore]
        public string Culture
        {
            get
            {
                return _culture == null ? string.Empty : ObjectCulture.Name;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Unlike TrySetObjectCulture, an unknown name throws CultureNotFoundException
                    // here; passing false ignores user overrides of the culture's settings.
                    _culture = new CultureInfo(value, false);
                }
                else
                {
                    _culture = null;
                }
            }
        }

        /// <summary>
        /// Gives direct access to the pinned culture; assigning null unpins the object.
        /// </summary>
        [XmlIgnore]
        public CultureInfo CultureInfo
        {
            get
            {
                return _culture;
            }
            set
            {
                _culture = value;
            }
        }

        /// <summary>
        /// On failure _culture keeps its previous value and only a trace error records the bad
        /// name.
        /// </summary>
        private void TrySetObjectCulture(string culture)
        {
            try
            {
                _culture = new CultureInfo(culture, false);
            }
            catch (Exception)
            {
                Trace.TraceError("Date-time object: Cannot create culture={0}", culture);
            }
        }
        #region override Font settings setters
        /// <summary>
        /// Rendering rebuilds the text style from _font each time, so each of these overrides
        /// copies the base class's updated font back into _font; otherwise the next measure or
        /// render would undo the change.
        /// </summary>
        protected override void SetFontName(string value)
        {
            base.SetFontName(value);
            TextStyle style = GetFirstTextStyle();
            _font = style.FontInfo;
        }

        protected override void SetFontSizeInPoints(double value)
        {
            base.SetFontSizeInPoints(value);
            TextStyle style = GetFirstTextStyle();
            _font = style.FontInfo;
        }

        protected override void SetFontStyle(FontInfo.Style value)
        {
            base.SetFontStyle(value);
            TextStyle style = GetFirstTextStyle();
            _font = style.FontInfo;
        }
        #endregion

        /// <summary>
        /// Together the Order values give the XmlSerializer element sequence DateTimeFormat, Font,
        /// PreText, PostText, IncludeTime, Use24HourFormat.
        /// </summary>
        [XmlElement(Order = 1)]
        public FontInfo Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
            }
        }

        [XmlElement(ElementName = "DateTimeFormat", Order = 0)]
        public DateFormat Format
        {
            get { return _format; }
            set { _format = value; }
        }

        [XmlElement(Order = 2)]
        public string PreText
        {
            get { return _pretext; }
            set { _pretext = value; }
        }

        [XmlElement(Order = 3)]
        public string PostText
        {
            get { return _posttext; }
            set { _posttext = value; }
        }

        /// <summary>
        /// Hidden from XmlSerializer; the value is serialized through XMLIncludeTime instead.
        /// </summary>
        [XmlIgnore]
        public bool IncludeTime
        {
            get { return _includeTime; }
            set { _includeTime = value; }
        }

        [XmlIgnore]
        public bool Use24HourTime
        {
            get { return _use24HourFormat; }
            set { _use24HourFormat = value; }
        }

        /// <summary>
        /// Writes "True" or "False"; the setter uses bool.Parse, which ignores case but throws
        /// FormatException for other text such as "1".
        /// </summary>
        [XmlElement(ElementName = "IncludeTime", Order = 4)]
        public string XMLIncludeTime
        {
            get
            {
                string res = "False";
                if (IncludeTime)
                {
                    res = "True";
                }

                return res;
            }
            set
            {
                IncludeTime = bool.Parse(value);
            }
        }

        /// <summary>
        /// Same string mapping as XMLIncludeTime, for the 24-hour flag.
        /// </summary>
        [XmlElement(ElementName = "Use24HourFormat", Order = 5)]
        public string XMLUse24HourTime
        {
            get
            {
                string res = "False";
                if (Use24HourTime)
                {
                    res = "True";
                }

                return res;
            }
            set
            {
                Use24HourTime = bool.Parse(value);
            }
        }

        /// <summary>
        /// Builds a new StyledText on each read, so two reads a minute apart can differ.
        /// </summary>
        [XmlIgnore]
        public StyledText StyledText
        {
            get { return new StyledText(ToText(), new TextStyle(_font, ForegroundColor)); }
        }
        #endregion

        /// <summary>
        /// Passes the Culture string, which is empty when unpinned, so the clone stays unpinned; a
        /// pinned culture equal to the current culture also comes back unpinned because that
        /// constructor skips it.
        /// </summary>
        protected override LabelObject CloneWidget()
        {
            return new DateTimeObject(Name, HorizontalAlignment, VerticalAlignment, FitMode, UseFullFontHeight, Verticalized,
                Font, Format, Culture, PreText, PostText, IncludeTime, Use24HourTime);
        }

        #region IEquatable
        /// <summary>
        /// Cultures are compared by name, so an unpinned object and one pinned to the current
        /// culture are unequal even though they format alike.
        /// </summary>
        public bool Equals(DateTimeObject other)
        {
            return other != null &&
                EqualsBase(other) &&
                Font.Equals(other.Font) &&
                Format == other.Format &&
                Culture == other.Culture &&
                PreText == other.PreText &&
                PostText == other.PostText &&
                IncludeTime == other.IncludeTime &&
                Use24HourTime == other.Use24HourTime;
        }
        #endregion

        #region layout
        /// <summary>
        /// The text depends on the clock, so it is rebuilt before measuring; measuring and
        /// rendering each read the clock on their own.
        /// </summary>
        public override Size GetContentSize(RenderParams renderParams)
        {
            textBlock.StyledText = new StyledText(ToText(), new TextStyle(_font, ForegroundColor));
            return base.GetContentSize(renderParams);
        }

        /// <summary>
        /// Rebuilds the text again so the output carries the time at render, not at measure.
        /// </summary>
        public override void RenderOnePart(RenderParams renderParams)
        {
            textBlock.StyledText = new StyledText(ToText(), new TextStyle(_font, ForegroundColor));
            base.RenderOnePart(renderParams);
        }
        #endregion

        #region TextData
        [XmlIgnore]
        public override IText TextData
        {
            get
            {
                //we have to return text of the whole object, that is constructed via
                //a call to DateToString method with current options
                return new TextData(ToText());
            }
            // Setting "Exp: " replaces PreText only, so reading TextData back gives "Exp: "
            // followed by the date, the time if enabled, and PostText.
            set
            {
                //we always write text to the PreText
                PreText = value.Text;
            }
        }
        #endregion

        #region Formating
        /// <summary>
        /// Reads the clock once, so the date and time parts agree. With IncludeTime on, 24-hour
        /// time and DayAbbrMonthLongYear, the result is PreText, then the "d-MMM-yyyy" date, one
        /// space, the "H:mm" time, then PostText.
        /// </summary>
        private string ToText()
        {
            DateTime date = DateTime.Now;
            string res = DateToString(date, _format, ObjectCulture);
            if (IncludeTime)
            {
                res = AppendString(res, TimeToString(date, Use24HourTime, ObjectCulture));
            }

            return String.Format("{0}{1}{2}", PreText,
                res, PostText);
        }

        /// <summary>
        /// An unmatched format gives an empty date, so the time then stands alone with no leading
        /// space.
        /// </summary>
        private string AppendString(string target, string str)
        {
            // Join only when the target string is not empty
            if (target == string.Empty)
            {
                target = str;
            }
            else
            {
                target = string.Format("{0} {1}", target, str);
            }
            return target;
        }

        /// <summary>
        /// The culture supplies month and day names and, in custom patterns, the "/" date
        /// separator; "D" and "d" are standard patterns whose whole layout comes from the culture.
        /// A format value with no case returns an empty string.
        /// </summary>
        public static string DateToString(DateTime date, DateFormat format, CultureInfo culture)
        {
            string dateResult = string.Empty;

            switch (format)
            {
                case DateFormat.LongSystemDate:
                    dateResult = date.ToString("D", culture);
                    break;

                case DateFormat.ShortSystemDate:
                    dateResult = date.ToString("d", culture);
                    break;

                case DateFormat.WeekdayLongMonthDayLongYear:
                    dateResult = date.ToString("dddd, MMMM d, yyyy", culture);
                    break;

                case DateFormat.WeekdayDayLongMonthLongYear:
                    dateResult = date.ToString("dddd, d MMMM, yyyy", culture);
                    break;

                case DateFormat.AbbrWeekdayAbbrMonthDayLongYear:
                    dateResult = date.ToString("ddd, MMM d, yyyy", culture);
                    break;

                case DateFormat.AbbrWeekdayDayAbbrMonthLongYear:
                    dateResult = date.ToString("ddd, d MMM, yyyy", culture);
                    break;

                case DateFormat.LongMonthDayLongYear:
                    dateResult = date.ToString("MMMM d, yyyy", culture);
                    break;

                case DateFormat.DayLongMonthLongYear:
                    dateResult = date.ToString("d MMMM, yyyy", culture);
                    break;

                // "/" is replaced by the culture's date separator, so under de-DE this prints dots
                // rather than slashes.
                case DateFormat.MonthDayLongYear:
                    dateResult = date.ToString("M/d/yyyy", culture);
                    break;

                case DateFormat.DayMonthLongYear:
                    dateResult = date.ToString("d/M/yyyy", culture);
                    break;

                case DateFormat.MonthDayYear:
                    dateResult = date.ToString("M/d/yy", culture);
                    break;

                case DateFormat.DayMonthYear:
                    dateResult = date.ToString("d/M/yy", culture);
                    break;

                case DateFormat.AbbrMonthDayLongYear:
                    dateResult = date.ToString("MMM d, yyyy", culture);
                    break;

                case DateFormat.AbbrMonthDayYear:
                    dateResult = date.ToString("MMM d, yy", culture);
                    break;

                case DateFormat.DayAbbrMonthLongYear:
                    dateResult = date.ToString("d-MMM-yyyy", culture);
                    break;

                case DateFormat.DayAbbrMonthYear:
                    dateResult = date.ToString("d-MMM-yy", culture);
                    break;
            }

            return dateResult;
        }

        /// <summary>
        /// "H:mm" gives hours 0 to 23 with no leading zero, so 14:05 prints as "14:05". "h:mm tt"
        /// gives a 12-hour clock with the culture's AM or PM designator, so under en-US 14:05
        /// prints as "2:05 PM".
        /// </summary>
        public static string TimeToString(DateTime time, bool use24HourFormat, CultureInfo culture)
        {
            if (use24HourFormat)
                return time.ToString("H:mm", culture);
            return time.ToString("h:mm tt", culture);
        }
        #endregion Formating
    }
}
