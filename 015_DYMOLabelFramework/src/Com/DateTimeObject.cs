/*
 * Wraps a framework date-time object for COM clients, forwarding each property read and write to
 * it and keeping no state of its own. The internal constructor wraps an existing framework object,
 * while the public parameterless one creates a new framework object. Either way the same instance
 * is handed to the base LabelObject constructor, so base members and these act on one object. Text
 * is the only read-only member, while the format settings (DateFormat, IncludeTime,
 * Use24HourFormat, Culture) can all be set.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com
{
    /// <summary>
    /// ComVisible, the fixed Guid and AutoDispatch make this a late-bound COM class with a stable
    /// class ID, so the Guid must not change once clients use it.
    /// </summary>
    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.DateTimeObject))]
    [Guid("18E110C0-3BCD-40a4-B01A-CD75AF28658E")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class DateTimeObject : LabelObject, IDateTimeObject
    {
        private readonly DYMO.Label.Framework.DateTimeObject _wrappedDateTime;

        /// <summary>
        /// Wraps an existing framework object; the base class gets the same instance.
        /// </summary>
        internal DateTimeObject(DYMO.Label.Framework.DateTimeObject wrappedDateTime) 
            : base(wrappedDateTime)
        {
            _wrappedDateTime = wrappedDateTime;
        }

        /// <summary>
        /// Parameterless so COM clients can create it; the typed field is read back from
        /// FrameworkObject with as, which yields null if that object is not a framework
        /// DateTimeObject.
        /// </summary>
        public DateTimeObject()
            : base(new DYMO.Label.Framework.DateTimeObject())
        {
            _wrappedDateTime = FrameworkObject as DYMO.Label.Framework.DateTimeObject;
        }

        /// <summary>
        /// No setter: the text is read from the framework object and cannot be assigned from COM.
        /// </summary>
        public string Text
        {
            get
            {
                return _wrappedDateTime.Text;
            }
        }

        public TextAlignment HorizontalAlignment
        {
            get
            {
                return _wrappedDateTime.HorizontalAlignment;
            }
            set
            {
                _wrappedDateTime.HorizontalAlignment = value;
            }
        }

        public TextVerticalAlignment VerticalAlignment
        {
            get
            {
                return _wrappedDateTime.VerticalAlignment;
            }
            set
            {
                _wrappedDateTime.VerticalAlignment = value;
            }
        }

        public TextFitMode FitMode
        {
            get
            {
                return _wrappedDateTime.FitMode;
            }
            set
            {
                _wrappedDateTime.FitMode = value;
            }
        }

        public bool IsMirrored
        {
            get
            {
                return _wrappedDateTime.IsMirrored;
            }
            set
            {
                _wrappedDateTime.IsMirrored = value;
            }
        }

        public bool Verticalized
        {
            get
            {
                return _wrappedDateTime.Verticalized;
            }
            set
            {
                _wrappedDateTime.Verticalized = value;
            }
        }

        public ObjectRotation Rotation
        {
            get
            {
                return _wrappedDateTime.Rotation;
            }
            set
            {
                _wrappedDateTime.Rotation = value;
            }
        }

        public IColor TextColor
        {
            get
            {
                return _wrappedDateTime.TextColor;
            }
            set
            {
                _wrappedDateTime.TextColor = value;
            }
        }

        public IColor BackgroundColor
        {
            get
            {
                return _wrappedDateTime.BackgroundColor;
            }
            set
            {
                _wrappedDateTime.BackgroundColor = value;
            }
        }

        public IFontInfo Font
        {
            get
            {
                return _wrappedDateTime.Font;
            }
            set
            {
                _wrappedDateTime.Font = value;
            }
        }

        public string PreText
        {
            get
            {
                return _wrappedDateTime.PreText;
            }
            set
            {
                _wrappedDateTime.PreText = value;
            }
        }

        public string PostText
        {
            get
            {
                return _wrappedDateTime.PostText;
            }
            set
            {
                _wrappedDateTime.PostText = value;
            }
        }

        /// <summary>
        /// DateFormat, IncludeTime and Use24HourFormat are forwarded one by one; this wrapper does
        /// not check that they agree with each other.
        /// </summary>
        public DateFormat DateFormat
        {
            get
            {
                return _wrappedDateTime.DateFormat;
            }
            set
            {
                _wrappedDateTime.DateFormat = value;
            }
        }

        public bool IncludeTime
        {
            get
            {
                return _wrappedDateTime.IncludeTime;
            }
            set
            {
                _wrappedDateTime.IncludeTime = value;
            }
        }

        public bool Use24HourFormat
        {
            get
            {
                return _wrappedDateTime.Use24HourFormat;
            }
            set
            {
                _wrappedDateTime.Use24HourFormat = value;
            }
        }

        /// <summary>
        /// Culture is a plain string forwarded unchanged; this wrapper neither parses nor validates
        /// it.
        /// </summary>
        public string Culture
        {
            get
            {
                return _wrappedDateTime.Culture;
            }
            set
            {
                _wrappedDateTime.Culture = value;
            }
        }
    }
}
