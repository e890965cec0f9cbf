/*
 * Wraps a framework counter object for COM clients, forwarding each property read and write to it
 * and keeping no state of its own. An instance is made either around an existing framework counter
 * through the internal constructor, or by the public parameterless constructor, which creates a
 * fresh framework counter. In both cases the same framework counter is passed to the base
 * LabelObject constructor, so members declared there and the ones here act on one object. Text and
 * Current have no setter, so COM clients can read them but never assign them.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com
{
    /// <summary>
    /// ComVisible exposes the class to COM, the Guid fixes its class ID, and AutoDispatch gives it
    /// a late-bound dispatch interface; changing the Guid stops clients that create the class by
    /// that ID from finding it.
    /// </summary>
    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.CounterObject))]
    [Guid("7B556606-7719-48da-B43B-9AF6905ACE72")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class CounterObject : LabelObject, ICounterObject
    {
        readonly DYMO.Label.Framework.CounterObject _wrappedCounter;

        /// <summary>
        /// Wraps an existing framework counter; the base class and the typed field receive the same
        /// instance.
        /// </summary>
        internal CounterObject(DYMO.Label.Framework.CounterObject wrappedCounter) 
            : base(wrappedCounter)
        {
            _wrappedCounter = wrappedCounter;
        }

        /// <summary>
        /// COM creation needs a public parameterless constructor; the new framework counter goes to
        /// the base constructor, and the typed field is taken back from FrameworkObject with as,
        /// which gives null if that object is not a framework CounterObject.
        /// </summary>
        public CounterObject()
            : base(new DYMO.Label.Framework.CounterObject())
        {
            _wrappedCounter = FrameworkObject as DYMO.Label.Framework.CounterObject;
        }

        /// <summary>
        /// Read-only here: the text comes straight from the framework counter and COM clients
        /// cannot assign it.
        /// </summary>
        public string Text
        {
            get
            {
                return _wrappedCounter.Text;
            }
        }

        public TextAlignment HorizontalAlignment
        {
            get
            {
                return _wrappedCounter.HorizontalAlignment;
            }
            set
            {
                _wrappedCounter.HorizontalAlignment = value;
            }
        }

        public TextVerticalAlignment VerticalAlignment
        {
            get
            {
                return _wrappedCounter.VerticalAlignment;
            }
            set
            {
                _wrappedCounter.VerticalAlignment = value;
            }
        }

        public TextFitMode FitMode
        {
            get
            {
                return _wrappedCounter.FitMode;
            }
            set
            {
                _wrappedCounter.FitMode = value;
            }
        }

        public bool IsMirrored
        {
            get
            {
                return _wrappedCounter.IsMirrored;
            }
            set
            {
                _wrappedCounter.IsMirrored = value;
            }
        }

        public bool Verticalized
        {
            get
            {
                return _wrappedCounter.Verticalized;
            }
            set
            {
                _wrappedCounter.Verticalized = value;
            }
        }

        public ObjectRotation Rotation
        {
            get
            {
                return _wrappedCounter.Rotation;
            }
            set
            {
                _wrappedCounter.Rotation = value;
            }
        }

        public IColor TextColor
        {
            get
            {
                return _wrappedCounter.TextColor;
            }
            set
            {
                _wrappedCounter.TextColor = value;
            }
        }

        public IColor BackgroundColor
        {
            get
            {
                return _wrappedCounter.BackgroundColor;
            }
            set
            {
                _wrappedCounter.BackgroundColor = value;
            }
        }

        public IFontInfo Font
        {
            get
            {
                return _wrappedCounter.Font;
            }
            set
            {
                _wrappedCounter.Font = value;
            }
        }

        /// <summary>
        /// PreText and PostText are handed over as given, including null or empty strings, with no
        /// change in this wrapper.
        /// </summary>
        public string PreText
        {
            get
            {
                return _wrappedCounter.PreText;
            }
            set
            {
                _wrappedCounter.PreText = value;
            }
        }

        public string PostText
        {
            get
            {
                return _wrappedCounter.PostText;
            }
            set
            {
                _wrappedCounter.PostText = value;
            }
        }

        /// <summary>
        /// Start, Increment and FormatWidth are forwarded with no range check in this wrapper, so a
        /// zero or negative value reaches the framework counter unchanged.
        /// </summary>
        public int Start
        {
            get
            {
                return _wrappedCounter.Start;
            }
            set
            {
                _wrappedCounter.Start = value;
            }
        }

        /// <summary>
        /// No setter, so the present counter value can be read from COM but not assigned directly.
        /// </summary>
        public int Current
        {
            get
            {
                return _wrappedCounter.Current;
            }
        }

        public int Increment
        {
            get
            {
                return _wrappedCounter.Increment;
            }
            set
            {
                _wrappedCounter.Increment = value;
            }
        }

        public int FormatWidth
        {
            get
            {
                return _wrappedCounter.FormatWidth;
            }
            set
            {
                _wrappedCounter.FormatWidth = value;
            }
        }

        /// <summary>
        /// Passed through unchanged; how it combines with FormatWidth is decided by the framework
        /// counter.
        /// </summary>
        public bool IncludeLeadingZeros
        {
            get
            {
                return _wrappedCounter.IncludeLeadingZeros;
            }
            set
            {
                _wrappedCounter.IncludeLeadingZeros = value;
            }
        }
    }
}
