/*
 * Exposes a text object of a die-cut label through the SDK text and label-object interfaces,
 * passing IsVariable to the runtime TextObject. Its text attributes use the same wrapper class as
 * address objects, created on first request and then reused.
 */
using DYMO.CALROREX.Runtime;


namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    internal class CoTextObj : CoLabelObject, ISDKTextObj, ISDKLabelObject
    {
        /// <summary>
        /// Type code reported through ObjType for text objects.
        /// </summary>
        const int ThisObjectType = 0;
        private readonly TextObject _runtimeText;
        private ISDKTextAttributes _textAttributes;

        internal TextObject RuntimeText
        {
            get
            {
                return _runtimeText;
            }
        }

        internal CoTextObj(DieCutLabel label, LabelObject runtimeObject)
            :base(label, runtimeObject)
        {
            // runtimeObject is expected to be a TextObject; with any other type the cast yields
            // null and the members below that read this field fail.
            _runtimeText = runtimeObject as TextObject;
        }

        #region ISDKTextObj Members

        public bool IsVariable
        {
            get
            {
                return _runtimeText.IsVariable;
            }
            set
            {
                _runtimeText.IsVariable = value;
            }
        }

        public ISDKTextAttributes TextAttributes()
        {
            if (_textAttributes == null)
            {
                // Created on the first call and returned again on later calls.
                _textAttributes = new AddressAndTextTextAttributes(_runtimeText);
            }
            return _textAttributes;
        }

        #endregion

        #region ISDKLabelObject Members

        public override int ObjType
        {
            get
            {
                return ThisObjectType;
            }
        }

        #endregion
    }
}
