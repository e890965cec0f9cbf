/*
 * Renders a date and/or time as label text, built by DateUtility from either the current clock or
 * a stored fixed date in the current UI culture. Changing Format, TimeFormat or Use24HourTime
 * rebuilds the text at once and then raises one content-changed notification. The static flag and
 * the stored date are set only in ReadProperties and CloneHelper, never through a property.
 * Cloning, equality and XML persistence each call the BasePrePostTextObject version first and then
 * handle the date fields.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Resources.Localization;
using SkiaSharp;
using System;
using System.Globalization;
using System.Xml;

namespace DYMO.LabelAPI
{
    [DYMOLabelObjectExport(typeof(ILabelObject), DATE_TIME_OBJECT, typeof(IDateTimeObject), typeof(LabelObjectNameLoc), "DateTime", "date-time", 80)]
    public class DateTimeObject : BasePrePostTextObject, IDateTimeObject
    {
        private const string DATE_TIME_OBJECT = "DateTimeObject";
        private const string NAME = "Name";
        private const string HORIZONTAL_ALIGNMENT = "HorizontalAlignment";
        private const string VERTICAL_ALIGNMENT = "VerticalAlignment";
        private const string FIT_MODE = "FitMode";
        private const string IS_VERTICAL = "IsVertical";
        /// <summary>
        /// Element names shared by WriteProperties and ReadProperties, and also the property names
        /// passed to OnContentChanged.
        /// </summary>
        private const string FORMAT = "Format";
        private const string USE_24_TIME = "Use24HourTime";
        private const string TIME_FORMAT = "TimeFormat";
        private const string IS_STATIC = "IsStatic";
        private const string STATIC_DATE_TIME = "StaticDateTime";
        private EDateFormat _format;
        private ETimeFormat _timeFormat;
        private bool _use24HourTime;
        /// <summary>
        /// When true, GetText uses _staticDateTime instead of DateTime.Now, so the label shows the
        /// same date every time it is rendered.
        /// </summary>
        private bool _isStatic;
        private DateTime _staticDateTime;

        #region IDateTimeObject

        public virtual EDateFormat Format
        {
            get
            {
                return _format;
            }
            set
            {
                // Assigning the value already held does nothing: the text is not rebuilt and no
                // notification is raised.
                if (!value.Equals(Format))
                {
                    _format = value;
                    // The text is rebuilt while IgnoreChanges is set, and then a single change
                    // event names FORMAT as the changed property.
                    IgnoreChanges = true;
                    UpdateText();
                    IgnoreChanges = false;
                    OnContentChanged(null, FORMAT);
                }
            }
        }

        public virtual ETimeFormat TimeFormat
        {
            get
            {
                return _timeFormat;
            }
            set
            {
                // Follows the same pattern as Format: an equal value does nothing; otherwise the
                // text is rebuilt with IgnoreChanges set and one notification follows.
                if (!TimeFormat.Equals(value))
                {
                    _timeFormat = value;
                    IgnoreChanges = true;
                    UpdateText();
                    IgnoreChanges = false;
                    OnContentChanged(null, TIME_FORMAT);
                }
            }
        }

        public virtual bool Use24HourTime
        {
            get
            {
                return _use24HourTime;
            }
            set
            {
                if (!Use24HourTime.Equals(value))
                {
                    _use24HourTime = value;
                    IgnoreChanges = true;
                    UpdateText();
                    IgnoreChanges = false;
                    OnContentChanged(null, USE_24_TIME);
                }
            }
        }

        #endregion IDateTimeObject

        #region ctor

        public DateTimeObject(string name, ObjectLayout layout, bool isCloning = false) :
            base(name, layout, isCloning)
        {
        }
        public DateTimeObject()
        {
        }
        #endregion

        #region BaseTextObject overrides

        protected override string GetText()
        {
            // The text is taken from DateTime.Now (or the fixed date of a static object) and the
            // current UI culture, so the same object renders differently over time and across locales.
            return DateUtility.GetDateString(_isStatic ? _staticDateTime : DateTime.Now, Format, CultureInfo.CurrentUICulture, TimeFormat, Use24HourTime);
        }

        #endregion BaseTextObject overrides

        #region IDYMOCloneable

        public override object Clone()
        {
            var layout = (ObjectLayout)Layout.Clone();
            // The third argument marks the new object as cloning, and it stays that way through
            // CloneHelper until it is cleared just after.
            var clone = new DateTimeObject(Name, layout, true);
            clone.IsVertical = IsVertical;

            // we need to set IsCloning to true while cloning the FormattedText
            CloneHelper(clone);
            clone.IsCloning = false;
            return clone;
        }

        protected override void CloneHelper(BaseLabelObject other)
        {
            base.CloneHelper(other);

            // Despite its name, oldObj is the new copy, and values flow from this object into it.
            // Its Format, TimeFormat and Use24HourTime setters each rebuild the clone's text,
            // while the two static fields are copied directly.
            var oldObj = (DateTimeObject)other;
            oldObj.Format = Format;
            oldObj.TimeFormat = TimeFormat;
            oldObj.Use24HourTime = Use24HourTime;
            oldObj._isStatic = _isStatic;
            oldObj._staticDateTime = _staticDateTime;
            // The clone is given the result of FormattedText.Clone() rather than this object's own
            // FormattedText reference.
            var clone = FormattedText.Clone();
            oldObj.FormattedText = (DYMOFormattedText)clone;
        }

        #endregion IDYMOCloneable

        #region IEquatable

        public override bool Equals(object obj)
        {
            DateTimeObject d = obj as DateTimeObject;
            bool result = base.Equals(obj);
            if (d != null)
            {
                if (result)
                {
                    // On top of the base checks, this compares only Prefix, Postfix and Format.
                    if
                    (
                        !Prefix.Equals(d.Prefix) ||
                        !Postfix.Equals(d.Postfix) ||
                        !Format.Equals(d.Format)
                    ) result = false;

                }
            }
            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion IEquatable

        #region IDYMOXMLSerializable

        /// <summary>
        /// The element order written here, Format, Use24HourTime, TimeFormat, IsStatic, then
        /// StaticDateTime, must match the order read back in ReadProperties.
        /// </summary>
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            writer.WriteElementString(FORMAT, Format.ToString());
            writer.WriteElementString(USE_24_TIME, Use24HourTime.ToString());
            writer.WriteElementString(TIME_FORMAT, TimeFormat.ToString());
            writer.WriteElementString(IS_STATIC, _isStatic.ToString());
            // The "o" round-trip format keeps full precision and the DateTimeKind, and the
            // RoundtripKind parse in ReadProperties restores both.
            writer.WriteElementString(STATIC_DATE_TIME, _staticDateTime.ToString("o"));
        }

        protected override void ReadProperties(XmlReader reader)
        {
            // InSerialization stays set while the properties are restored. The text is rebuilt
            // once at the end, after all the values are in place.
            InSerialization = true;
            base.ReadProperties(reader);
            // Each read takes the next element's content without checking its name. Enum.Parse
            // throws on text that is not a member name, and bool.Parse throws on anything other
            // than True or False.
            var format = (EDateFormat)Enum.Parse(typeof(EDateFormat), reader.ReadElementContentAsString());
            Format = format;
            Use24HourTime = bool.Parse(reader.ReadElementContentAsString());
            var timeFormat = (ETimeFormat)Enum.Parse(typeof(ETimeFormat), reader.ReadElementContentAsString());
            TimeFormat = timeFormat;
            _isStatic = bool.Parse(reader.ReadElementContentAsString());
            // Parsing with the invariant culture means a saved date reads back the same under any
            // current culture.
            _staticDateTime = DateTime.Parse(reader.ReadElementContentAsString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            InSerialization = false;
            UpdateText();
        }

        #endregion IDYMOXMLSerializable

        #region DYMO UDR Changes
        /// <summary>
        /// Recomputes the text on demand. A non-static object picks up the current DateTime.Now,
        /// while a static one keeps showing its stored date.
        /// </summary>
        public void UpdateTime()
        {
            UpdateText();
        }
        #endregion DYMO UDR Changes

    }
}
