/*
 * Wraps a runtime circular text object from a die-cut label as an SDK label object. It passes the
 * same label and object to the base class, forwards the variable flag to the runtime object, and
 * reports object type code 8 through ObjType.
 */
using System.Windows;
using System.Windows.Controls;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    /// <summary>
    /// Interface to a circular text object on a label.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    class CoCircularTextObj : CoLabelObject, ISDKCircularTextObj
    {
        private const int ThisObjectType = 8;
        private CircularTextObject _runtimeObject = null;

        public CoCircularTextObj(DieCutLabel label, CircularTextObject runtimeObject)
            : base(label, runtimeObject)
        {
            this._runtimeObject = runtimeObject;
        }

        internal CircularTextObject RuntimeObject
        {
            get { return _runtimeObject; }
        }

        /// <summary>
        /// Builds a new attributes wrapper around this object on every call, so two calls return
        /// distinct instances that share no cached state.
        /// </summary>
        public ISDKCircularTextAttributes TextAttributes()
        {
            return new CircularTextAttributes(this);
        }

        public bool IsVariable
        {
            get { return _runtimeObject.IsVariable; }
            set { _runtimeObject.IsVariable = value; }
        }

        public override int ObjType
        {
            get { return ThisObjectType; }
        }
    }
}
