/*
 * Exposes a date/time object of a die-cut label through the SDK interfaces, passing the pre-text,
 * post-text, time inclusion and 24-hour settings straight to the runtime DateTimeObject. The
 * format is the one property that is converted, to and from an integer, by LWLReader helpers. Text
 * attributes are wrapped on first request and then reused.
 */
using System.Runtime.InteropServices;

using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Legacy;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    /// <summary>
    /// Hidden from COM even though the class implements the SDK interfaces.
    /// </summary>
    [ComVisible(false)]
    internal class CoDateTimeObj : CoLabelObject, ISDKDateTimeObj, ISDKLabelObject
    {
        /// <summary>
        /// Type code reported through ObjType for date/time objects.
        /// </summary>
        const int ThisObjectType = 7;
        private DateTimeObject _runtimeObject;
        private ISDKTextAttributes _textAttributes;

        public CoDateTimeObj(DieCutLabel label, DateTimeObject runtimeObject)
            : base(label, runtimeObject)
        {
            _runtimeObject = runtimeObject;
        }

        /// <summary>
        /// Gives other SDK classes direct access to the wrapped runtime object.
        /// </summary>
        internal DateTimeObject RuntimeObject
        {
            get
            {
                return _runtimeObject;
            }
        }

        #region ISDKDateTimeObj Members

        public string PreText
        {
            get
            {
                return _runtimeObject.PreText;
            }
            set
            {
                _runtimeObject.PreText = value;
            }
        }

        public string PostText
        {
            get
            {
                return _runtimeObject.PostText;
            }
            set
            {
                _runtimeObject.PostText = value;
            }
        }

        public int Format
        {
            get
            {
                return LWLReader.DateTimeToInt32(_runtimeObject.Format);
            }
            set
            {
                // The integer code is converted by LWLReader, with both extra flags passed as
                // false.
                _runtimeObject.Format = LWLReader.PascalDateTimeToDateTime(value, false, false);
            }
        }

        public bool IncludeTime
        {
            get
            {
                return _runtimeObject.IncludeTime;
            }
            set
            {
                _runtimeObject.IncludeTime = value;
            }
        }

        public bool b24Hour
        {
            get
            {
                return _runtimeObject.Use24HourTime;
            }
            set
            {
                _runtimeObject.Use24HourTime = value;
            }
        }

        public ISDKTextAttributes TextAttributes()
        {
            if (_textAttributes == null)
            {
                // Created on the first call and returned again on later calls.
                _textAttributes = new DateTimeAndCounterTextAttributes(_runtimeObject);
            }
            return _textAttributes;
        }

        #endregion

        public override int ObjType
        {
            get
            {
                return ThisObjectType;
            }
        }
    }
}
