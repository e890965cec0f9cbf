using System.Linq;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Legacy;


namespace DYMO.CALROREX.SDK.CALROREX7SDK
{   
    /// <summary>
    /// Text-attribute adapter for counter and date/time objects, where only the font is read and
    /// written; the other text members are fixed no-ops.
    /// </summary>
    class DateTimeAndCounterTextAttributes : CommonTextAttributesImpl, ISDKTextAttributes
    {
        #region Constructors

        /// <summary>
        /// The object is kept so the font accessors can test at run time whether it is a counter or
        /// a date/time object.
        /// </summary>
        public DateTimeAndCounterTextAttributes(TextBasedObject textObj)
            : base(textObj)
        {
            _runtimeObj = textObj;
        }

        #endregion

        #region ISDKTextAttributes Members

        public string Text
        {
            // These objects build their text from their own settings, so plain text is always read
            // as empty and any value set is dropped.
            get { return ""; }
            set {}
        }

        public string Font_1
        {
            get
            {                
                //it doesn't matter what type of runtime object we are reading the font from, they both have a common font
                FontInfo font = null;
                // Counter is tested before date/time; an object of any other type yields no font,
                // so the getter returns an empty string.
                if (_runtimeObj as CounterObject != null)
                    font = (_runtimeObj as CounterObject).Font;
                else if (_runtimeObj as DateTimeObject != null)
                    font = (_runtimeObj as DateTimeObject).Font;
                // A missing font reads as an empty string rather than null, so callers never get
                // null from this getter.
                if (font == null)
                    return "";
                else
                    return LWLReader.FontInfoToString(font);
                
            }
            // The string is parsed before the type check, so it is parsed even when the object is
            // neither type and the result is then discarded.
            set
            {
                FontInfo font = LWLReader.StringIntoFontInfo(value);                
                //it doesn't matter what type of runtime object we are writing the font to, they both have a common font
                if (_runtimeObj as CounterObject != null)
                    (_runtimeObj as CounterObject).Font = font;
                else if (_runtimeObj as DateTimeObject != null)
                    (_runtimeObj as DateTimeObject).Font = font;                
            }
        }

        public string Font_2
        {
            // Only one font is kept on these objects, so the second font always reads as empty and
            // writes are ignored.
            get { return ""; }
            set {}
        }

        public string RichText
        {
            // Rich text is not kept on these objects; reads are always empty and writes are
            // dropped.
            get { return ""; }
            set { } 
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Set only in the constructor, so the type checks in the font accessors see the same
        /// object for its whole life.
        /// </summary>
        private readonly TextBasedObject _runtimeObj;
        #endregion
    }
}
