/*
 * Exposes an address object of a die-cut label through the SDK address and label-object
 * interfaces, passing each property through to the runtime AddressObject. The barcode position is
 * converted between the runtime type and an integer by LWLReader helpers. Text attributes are
 * wrapped on first request and then reused.
 */
using DYMO.CALROREX.Runtime;


namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    internal class CoAddressObj : CoLabelObject, ISDKAddressObj, ISDKLabelObject
    {
        /// <summary>
        /// Type code reported through ObjType for address objects.
        /// </summary>
        const int ThisObjectType = 1;
        private readonly AddressObject _runtimeAddress;
        private ISDKTextAttributes _textAttributes;

        internal AddressObject RuntimeAddress
        {
            get
            {
                return _runtimeAddress;
            }
        }

        internal CoAddressObj(DieCutLabel label, LabelObject runtimeObject)
            :base(label, runtimeObject)
        {
            // runtimeObject is expected to be an AddressObject; with any other type the cast
            // yields null and the members below that read this field fail.
            _runtimeAddress = runtimeObject as AddressObject;
        }

        #region ISDKAddressObj Members

        public bool IsVariable
        {
            get
            {
                return _runtimeAddress.IsVariable;
            }
            set
            {
                _runtimeAddress.IsVariable = value;
            }
        }

        public int BarCodePosition
        {
            get
            {
                return DYMO.CALROREX.Legacy.LWLReader.PostnetBarcodePositionToInt32(_runtimeAddress.BarcodePosition);
            }
            set
            {
                // The value is cast to byte before conversion, so only its low 8 bits count; 257
                // is treated as 1.
                _runtimeAddress.BarcodePosition = DYMO.CALROREX.Legacy.LWLReader.PascalPostnetBarcodePosToCommonType((byte)value);
            }
        }

        public bool b9DigitOnly
        {
            get
            {
                return _runtimeAddress.Show9DigitBarcodeOnly;
            }
            set
            {
                _runtimeAddress.Show9DigitBarcodeOnly = value;
            }
        }

        public ISDKTextAttributes TextAttributes()
        {
            if (_textAttributes == null)
            {
                // Created on the first call and returned again on later calls.
                _textAttributes = new AddressAndTextTextAttributes(_runtimeAddress);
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
