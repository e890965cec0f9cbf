/*
 * Wraps a framework text object for COM clients, forwarding text, markup, layout and color
 * settings to it. The internal constructor wraps an existing framework text object, and the public
 * parameterless one creates a new one. Either way the same instance is passed to the base
 * LabelObject constructor. Unlike the counter and date-time wrappers, Text here can be set, and
 * fonts can be set per line.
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
    [WrappedType(typeof(DYMO.Label.Framework.TextObject))]
    [Guid("FCCAF071-CBAC-4238-8E2D-4A4AB2EC8B48")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class TextObject : LabelObject, ITextObject
    {
        readonly DYMO.Label.Framework.TextObject _wrappedText;

        /// <summary>
        /// Wraps an existing framework text object; the base class gets the same instance.
        /// </summary>
        internal TextObject(DYMO.Label.Framework.TextObject wrappedText) 
            : base(wrappedText)
        {
            _wrappedText = wrappedText;
        }

        /// <summary>
        /// Parameterless for COM creation; the typed field comes back from FrameworkObject with as,
        /// so it is null if that object is not a framework TextObject.
        /// </summary>
        public TextObject()
            : base(new DYMO.Label.Framework.TextObject())
        {
            _wrappedText = FrameworkObject as DYMO.Label.Framework.TextObject;
        }

        /// <summary>
        /// Both Text and TextMarkup write to the framework object; this wrapper keeps neither.
        /// </summary>
        public string Text
        {
            get
            {
                return _wrappedText.Text;
            }
            set
            {
                _wrappedText.Text = value;
            }
        }

        public string TextMarkup
        {
            get
            {
                return _wrappedText.TextMarkup;
            }
            set
            {
                _wrappedText.TextMarkup = value;
            }
        }

        public TextAlignment HorizontalAlignment
        {
            get
            {
                return _wrappedText.HorizontalAlignment;
            }
            set
            {
                _wrappedText.HorizontalAlignment = value;
            }
        }

        public TextVerticalAlignment VerticalAlignment
        {
            get
            {
                return _wrappedText.VerticalAlignment;
            }
            set
            {
                _wrappedText.VerticalAlignment = value;
            }
        }

        public TextFitMode FitMode
        {
            get
            {
                return _wrappedText.FitMode;
            }
            set
            {
                _wrappedText.FitMode = value;
            }
        }

        public bool IsMirrored
        {
            get
            {
                return _wrappedText.IsMirrored;
            }
            set
            {
                _wrappedText.IsMirrored = value;
            }
        }

        public bool Verticalized
        {
            get
            {
                return _wrappedText.Verticalized;
            }
            set
            {
                _wrappedText.Verticalized = value;
            }
        }

        public ObjectRotation Rotation
        {
            get
            {
                return _wrappedText.Rotation;
            }
            set
            {
                _wrappedText.Rotation = value;
            }
        }

        /// <summary>
        /// Copies name, size and style into a new FontInfo, so the framework object does not hold
        /// the caller's COM font object; a null fontInfo throws NullReferenceException when
        /// FontName is read. lineNo is passed on without a range check here.
        /// </summary>
        public void SetLineFont(int lineNo, IFontInfo fontInfo)
        {
            _wrappedText.SetLineFont(lineNo, new FontInfo(fontInfo.FontName, fontInfo.FontSize, fontInfo.FontStyle));
        }

        /// <summary>
        /// Colors are passed as given, with no conversion, unlike the font in SetLineFont.
        /// </summary>
        public IColor TextColor
        {
            get
            {
                return _wrappedText.TextColor;
            }
            set
            {
                _wrappedText.TextColor = value;
            }
        }

        public IColor BackgroundColor
        {
            get
            {
                return _wrappedText.BackgroundColor;
            }
            set
            {
                _wrappedText.BackgroundColor = value;
            }
        }
    }
}
