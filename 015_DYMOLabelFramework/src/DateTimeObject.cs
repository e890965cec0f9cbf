using DYMO.Label.Framework.Com;

namespace DYMO.Label.Framework
{
    /// <summary>
    ///This function prints current date and/or time in one of the predefined formats.
    /// </summary>
    [WrappedType(typeof(CALROREX.Runtime.DateTimeObject))]
    public class DateTimeObject : LabelObject, IDateTimeObject
    {
        /// <summary>
        /// Same pattern as the counter wrapper: all state lives in this runtime object.
        /// </summary>
        private readonly CALROREX.Runtime.DateTimeObject _runtimeDateTime;
        internal CALROREX.Runtime.DateTimeObject RuntimeDateTime { get { return _runtimeDateTime; } }

        [Common.NoCoverage]
		internal DateTimeObject(CALROREX.Runtime.DateTimeObject runtimeDateTime)
            : base(runtimeDateTime)
        {
            // Wraps the caller's runtime object by reference; it is not copied.
            _runtimeDateTime = runtimeDateTime;
        }

        /// <summary>
        /// Initializes new instance of DateTimeObject object with no name.
        /// </summary>
        public DateTimeObject()
            : base(new CALROREX.Runtime.DateTimeObject(""))
        {
            // Relies on RuntimeObject returning the object passed to the base constructor;
            // otherwise the field is null.
            _runtimeDateTime = this.RuntimeObject as CALROREX.Runtime.DateTimeObject;
        }

        /// <summary>
        /// Initializes new instance of DateTimeObject object with specific name.
        /// </summary>
        /// <param name="name">Name of the new DateTimeObject object.</param>
        public DateTimeObject(string name)
            : base(new CALROREX.Runtime.DateTimeObject(name))
        {
            _runtimeDateTime = this.RuntimeObject as CALROREX.Runtime.DateTimeObject;
        }

        #region IDateTimeObject

        /// <summary>
        /// Gets the text from the DateTimeObject.
        /// </summary>
        public string Text
        {
            // Read-only. The runtime produces the text from DateFormat, IncludeTime,
            // Use24HourFormat and Culture.
            get { return this._runtimeDateTime.TextData.Text; }
        }

        /// <summary>
        ///Gets or sets text alignment along X axis.
        /// </summary>
        public TextAlignment HorizontalAlignment
        {
            get
            {
                // The two TextAlignment enums are cast by numeric value and must keep identical
                // numbering.
                return (TextAlignment)this._runtimeDateTime.HorizontalAlignment;
            }
            set
            {
                this._runtimeDateTime.HorizontalAlignment = (CALROREX.Runtime.TextAlignment)value;
            }
        }

        /// <summary>
        ///Gets or sets vertical text alignment.
        /// </summary>
        public TextVerticalAlignment VerticalAlignment
        {
            get
            {
                return this._runtimeDateTime.VerticalAlignment;
            }
            set
            {
                this._runtimeDateTime.VerticalAlignment = value;
            }
        }

        /// <summary>
        ///Gets or sets text fitting mode.
        /// </summary>
        public TextFitMode FitMode
        {
            get
            {
                return this._runtimeDateTime.FitMode;
            }
            set
            {
                this._runtimeDateTime.FitMode = value;
            }
        }

        /// <summary>
        ///Gets or sets a value indicating whether or not the object should be printed mirrored.
        /// </summary>
        public bool IsMirrored
        {
            get
            {
                return this._runtimeDateTime.IsMirrored;
            }
            set
            {
                this._runtimeDateTime.IsMirrored = value;
            }
        }

        /// <summary>
        ///Gets or sets a value indicating whether or not the text data inside of the object should be printed verticalized.
        /// </summary>
        public bool Verticalized
        {
            get
            {
                return this._runtimeDateTime.Verticalized;
            }
            set
            {
                this._runtimeDateTime.Verticalized = value;
            }
        }

        /// <summary>
        ///Gets or sets object rotation mode.
        /// </summary>
        public ObjectRotation Rotation
        {
            get
            {
                return (ObjectRotation)this._runtimeDateTime.Rotation;
            }
            set
            {
                this._runtimeDateTime.Rotation = (Common.WidgetRotation)value;
            }
        }

        /// <summary>
        ///Gets or sets object's text color.
        /// </summary>
        public IColor TextColor
        {
            get
            {
                return new Color(_runtimeDateTime.ForegroundColor);
            }
            set
            {
                // The WPF color is built directly from all four channels, so transparency
                // survives. A null value throws NullReferenceException.
                this._runtimeDateTime.ForegroundColor = System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B);
            }
        }

        /// <summary>
        ///Gets or sets object's background color.
        /// </summary>
        public IColor BackgroundColor
        {
            get
            {
                return new Color(_runtimeDateTime.BackgroundColor);
            }
            set
            {
                this._runtimeDateTime.BackgroundColor = System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B);
            }
        }

        /// <summary>
        ///Gets or sets object's font.
        /// </summary>
        public IFontInfo Font
        {
            get
            {
                // Unlike CounterObject, conversion in both directions goes through FontInfo
                // helpers, so font mapping changes belong there.
                return new FontInfo(_runtimeDateTime.Font);
            }
            set
            {
                _runtimeDateTime.Font = FontInfo.ToFontInfo(value);
            }
        }

        /// <summary>
        ///Gets or sets object's pre text.
        ///Pre text is printed at the beginning of the object.
        /// </summary>
        public string PreText
        {
            get
            {
                return this._runtimeDateTime.PreText;
            }
            set
            {
                this._runtimeDateTime.PreText = value;
            }
        }

        /// <summary>
        ///Gets or sets object's post text.
        ///Post text is printed at the end of the object.
        /// </summary>
        public string PostText
        {
            get
            {
                return this._runtimeDateTime.PostText;
            }
            set
            {
                this._runtimeDateTime.PostText = value;
            }
        }

        /// <summary>
        ///Gets or sets the date format.
        /// </summary>
        public DateFormat DateFormat
        {
            get
            {
                // No cast is needed because the public and runtime sides share the DateFormat
                // type.
                return this._runtimeDateTime.Format;
            }
            set
            {
                this._runtimeDateTime.Format = value;
            }
        }

        /// <summary>
        ///Gets or sets a bool value indicating whether or not to show time at the end of the date/time text.
        /// </summary>
        public bool IncludeTime
        {
            get
            {
                return this._runtimeDateTime.IncludeTime;
            }
            set
            {
                this._runtimeDateTime.IncludeTime = value;
            }
        }

        /// <summary>
        ///Gets or sets a bool value indicating whether or not to use 24 hour time when showing time text.
        /// </summary>
        public bool Use24HourFormat
        {
            get
            {
                // The public name Use24HourFormat maps to the runtime Use24HourTime.
                return this._runtimeDateTime.Use24HourTime;
            }
            set
            {
                this._runtimeDateTime.Use24HourTime = value;
            }
        }

        /// <summary>
        ///Gets or sets the culture in which to format the date/time.
        ///
        ///If Culture is an empty string Thread.CurrentCulture is used.
        /// </summary>
        public string Culture
        {
            get
            {
                return this._runtimeDateTime.Culture;
            }
            set
            {
                this._runtimeDateTime.Culture = value;
            }
        }

        #endregion

    }
}
