using DYMO.Label.Framework.Com;

namespace DYMO.Label.Framework
{
    /// <summary>
    /// This object prints numbers from initial start and increases number by specified increment for every printed label.
    /// </summary>
    [WrappedType(typeof(CALROREX.Runtime.CounterObject))]
    public class CounterObject : LabelObject, ICounterObject
    {
        /// <summary>
        /// The wrapper holds no state of its own. Every property reads and writes this runtime
        /// counter, so the runtime object is the single source of truth.
        /// </summary>
        private readonly CALROREX.Runtime.CounterObject _runtimeCounter;
        internal CALROREX.Runtime.CounterObject RuntimeCounter { get { return _runtimeCounter; } }

        /// <summary>
        /// Wraps an existing runtime counter by reference, so changes made through this wrapper are
        /// visible to any other holder of that runtime object.
        /// </summary>
        [Common.NoCoverage]
		internal CounterObject(CALROREX.Runtime.CounterObject runtimeCounter)
            : base(runtimeCounter)
        {
            _runtimeCounter = runtimeCounter;
        }

        /// <summary>
        /// Initializes new instance of counter object with no name.
        /// </summary>
        public CounterObject()
            : base(new CALROREX.Runtime.CounterObject(""))
        {
            // Relies on RuntimeObject returning the counter passed to the base. If it did not, the
            // "as" cast would leave the field null and every property would throw.
            _runtimeCounter = this.RuntimeObject as CALROREX.Runtime.CounterObject;
        }

        /// <summary>
        /// Initializes new instance of counter object with specific name.
        /// </summary>
        /// <param name="name">Name of the new counter object.</param>
        public CounterObject(string name)
            : base(new CALROREX.Runtime.CounterObject(name))
        {
            _runtimeCounter = this.RuntimeObject as CALROREX.Runtime.CounterObject;
        }

        #region ICounterObject

        /// <summary>
        /// Returns the text from the current counter after it has been incremented.
        /// </summary>
        public string Text
        {
            // Read-only. The printed number is changed through Start, Increment, FormatWidth and
            // IncludeLeadingZeros.
            get { return this._runtimeCounter.TextData.Text; }
        }

        /// <summary>
        ///Gets or sets text alignment along X axis.
        /// </summary>
        public TextAlignment HorizontalAlignment
        {
            get
            {
                // The public and runtime TextAlignment enums are cast by numeric value, so both
                // must keep the same members with the same numbers.
                return (TextAlignment)this._runtimeCounter.HorizontalAlignment;
            }
            set
            {
                this._runtimeCounter.HorizontalAlignment = (CALROREX.Runtime.TextAlignment)value;
            }
        }

        /// <summary>
        ///Gets or sets vertical text alignment.
        /// </summary>
        public TextVerticalAlignment VerticalAlignment
        {
            get
            {
                return this._runtimeCounter.VerticalAlignment;
            }
            set
            {
                this._runtimeCounter.VerticalAlignment = value;
            }
        }

        /// <summary>
        ///Gets or sets text fitting mode.
        /// </summary>
        public TextFitMode FitMode
        {
            get
            {
                return this._runtimeCounter.FitMode;
            }
            set
            {
                this._runtimeCounter.FitMode = value;
            }
        }

        /// <summary>
        ///Gets or sets a value indicating whether or not the object should be printed mirrored.
        /// </summary>
        public bool IsMirrored
        {
            get
            {
                return this._runtimeCounter.IsMirrored;
            }
            set
            {
                this._runtimeCounter.IsMirrored = value;
            }
        }

        /// <summary>
        ///Gets or sets a value indicating whether or not the text data inside of the object should be printed verticalized.
        /// </summary>
        public bool Verticalized
        {
            get
            {
                return this._runtimeCounter.Verticalized;
            }
            set
            {
                this._runtimeCounter.Verticalized = value;
            }
        }

        /// <summary>
        ///Gets or sets object rotation mode.
        /// </summary>
        public ObjectRotation Rotation
        {
            get
            {
                // ObjectRotation and WidgetRotation are cast by number in both directions and must
                // stay value-aligned.
                return (ObjectRotation)this._runtimeCounter.Rotation;
            }
            set
            {
                this._runtimeCounter.Rotation = (Common.WidgetRotation)value;
            }
        }

        /// <summary>
        ///Gets or sets object's text color.
        /// </summary>
        public IColor TextColor
        {
            get
            {
                // Each read builds a new Color, so two reads never return the same reference.
                return new Color(this._runtimeCounter.ForegroundColor);
            }
            set
            {
                this._runtimeCounter.ForegroundColor = Color.ToColor(value);
            }
        }

        /// <summary>
        ///Gets or sets object's background color.
        /// </summary>
        public IColor BackgroundColor
        {
            get
            {
                return new Color(this._runtimeCounter.BackgroundColor);
            }
            set
            {
                this._runtimeCounter.BackgroundColor = Color.ToColor(value);
            }
        }

        /// <summary>
        ///Gets or sets object's font.
        /// </summary>
        public IFontInfo Font
        {
            get
            {
                // The font style is cast by number from the runtime composite style, so the
                // FontStyle flags must keep the runtime bit values. The setter dereferences value
                // directly, so a null font throws NullReferenceException.
                return new FontInfo(_runtimeCounter.Font.Name, _runtimeCounter.Font.SizeInPoints, (FontStyle)_runtimeCounter.Font.CompositStyle);
            }
            set
            {
                _runtimeCounter.Font = new CALROREX.Runtime.FontInfo(value.FontName, value.FontSize, (CALROREX.Runtime.FontInfo.Style)value.FontStyle);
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
                return this._runtimeCounter.PreText;
            }
            set
            {
                this._runtimeCounter.PreText = value;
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
                return this._runtimeCounter.PostText;
            }
            set
            {
                this._runtimeCounter.PostText = value;
            }
        }

        /// <summary>
        /// Gets or sets the counter's initial value.
        /// </summary>
        public int Start
        {
            get
            {
                return this._runtimeCounter.Start;
            }
            set
            {
                this._runtimeCounter.Start = value;
            }
        }

        /// <summary>
        /// Gets the current value of the counter object.
        /// </summary>
        public int Current
        {
            get
            {
                return this._runtimeCounter.Current;
            }
        }

        /// <summary>
        /// Gets or sets the counter's increment value.
        /// </summary>
        public int Increment
        {
            get
            {
                return this._runtimeCounter.Increment;
            }
            set
            {
                this._runtimeCounter.Increment = value;
            }
        }

        /// <summary>
        ///Gets or sets width, in characters, counter number should be printed
        /// </summary>
        public int FormatWidth
        {
            get
            {
                return this._runtimeCounter.FormatWidth;
            }
            set
            {
                // Example: with FormatWidth 4 and IncludeLeadingZeros set, the value 7 is padded
                // to 0007.
                this._runtimeCounter.FormatWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets a bool indicating whether or not to use leading zeros to fill to FormatWidth
        /// </summary>
        public bool IncludeLeadingZeros
        {
            get
            {
                // The public name IncludeLeadingZeros maps to the runtime UseLeadingZeros.
                return this._runtimeCounter.UseLeadingZeros;
            }
            set
            {
                this._runtimeCounter.UseLeadingZeros = value;
            }
        }

        #endregion

    }
}
