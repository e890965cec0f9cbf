/*
 * Adapts a runtime counter object to the SDK counter interface. Each property reads or writes the
 * matching runtime property, and the base class receives the same label and object. ObjType
 * reports code 6. The text attributes wrapper is created on first request and then reused.
 */
using System.Runtime.InteropServices;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    /// <summary>
    ///  Interface for a counter label object.
    /// </summary>
    [ComVisible(false)]
    class CoCounterObj : CoLabelObject, ISDKCounterObj
    {
        private const int ThisObjectType = 6;

        private CounterObject _runtimeObject;
        private ISDKTextAttributes _textAttributes;

        public CoCounterObj(DieCutLabel label, CounterObject runtimeObject)
            : base(label, runtimeObject)
        {
            this._runtimeObject = runtimeObject;
        }

        internal CounterObject RuntimeObject
        {
            get { return _runtimeObject; }
        }

        public string PreText
        {
            get { return _runtimeObject.PreText; }
            set { _runtimeObject.PreText = value; }
        }

        public string PostText
        {
            get { return _runtimeObject.PostText; }
            set { _runtimeObject.PostText = value; }
        }

        public int Start
        {
            get { return _runtimeObject.Start; }
            set { _runtimeObject.Start = value; }
        }

        /// <summary>
        /// The current value of the counter.
        /// </summary>
        public int Current
        {
            get { return _runtimeObject.Current; }
            set { }
        }

        /// <summary>
        /// Exposed under the SDK name MinWidth but stored in the runtime FormatWidth property, so
        /// both names refer to one value.
        /// </summary>
        public int MinWidth
        {
            get { return _runtimeObject.FormatWidth; }
            set { _runtimeObject.FormatWidth = value; }
        }

        public int Increment
        {
            get { return _runtimeObject.Increment; }
            set { _runtimeObject.Increment = value; }
        }

        public bool UseLeadingZeros
        {
            get { return _runtimeObject.UseLeadingZeros; }
            set { _runtimeObject.UseLeadingZeros = value; }
        }

        /// <summary>
        /// Creates the wrapper only while the cached field is null, so repeated calls return the
        /// same instance and changes made through one reference show in the others.
        /// </summary>
        public ISDKTextAttributes TextAttributes()
        {
            if (_textAttributes == null)
            {
                // The wrapper receives the runtime counter directly rather than this SDK object.
                _textAttributes = new DateTimeAndCounterTextAttributes(_runtimeObject);
            }
            return _textAttributes;
        }

        public override int ObjType
        {
            get { return ThisObjectType; }
        }
    }
}
