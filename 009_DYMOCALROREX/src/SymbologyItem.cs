/*
 * Holds one symbology choice: its BarcodeType, the display name returned by ToString, and three
 * character-rule flags that the constructor sets from the type. The flags cannot change after
 * construction and are exposed read-only.
 */
using DYMO.Common;

namespace DYMO.CALROREX
{
    internal class SymbologyItem
    {
        private readonly BarcodeType _type;
        private readonly string _name;
        /// <summary>
        /// Defaults are upper-case false, digits false and special true; a type with no case in the
        /// switch, such as IMail, keeps them.
        /// </summary>
        private bool _upperCaseOnly;
        private bool _digitsOnly;
        private bool _specialCharacters = true;

        public SymbologyItem(BarcodeType barcodeType, string itemName)
        {
            _type = barcodeType;
            _name = itemName;


            // Only the upper-case flag differs between cases: false for Code128Auto, Code128B,
            // Code128Ean, PDF417 and QR Code, and true for the rest. Every case passes false for
            // digits and true for special characters.
            switch (barcodeType)
            {                
                case BarcodeType.Codabar:
                case BarcodeType.CodabarLibL:
                case BarcodeType.CodabarLibR:
                    SupportedCharacters(true, false, true);
                    break;
                case BarcodeType.Code128A:
                    SupportedCharacters(true, false, true);
                    break;
                case BarcodeType.Code128Auto:
                case BarcodeType.Code128B:
                    SupportedCharacters(false, false, true);
                    break;
                case BarcodeType.Code128C:
                    SupportedCharacters(true, false, true);
                    break;
                case BarcodeType.Code128Ean:
                    SupportedCharacters(false, false, true);
                    break;
                case BarcodeType.Code2of5:
                    SupportedCharacters(true, false, true);
                    break;
                case BarcodeType.Code39:
                case BarcodeType.Code39CS:
                    SupportedCharacters(true, false, true);
                    break;
                case BarcodeType.Code39LibL:
                case BarcodeType.Code39LibR:
                    SupportedCharacters(true, false, true);
                    break;
                case BarcodeType.Ean13:
                case BarcodeType.Ean8:
                    SupportedCharacters(true, false, true);
                    break;
                case BarcodeType.Itf14:
                    SupportedCharacters(true, false, true);
                    break;
                case BarcodeType.Pdf417:
                    SupportedCharacters(false, false, true);
                    break;
                case BarcodeType.Planet:
                    SupportedCharacters(true, false, true);
                    break;
                case BarcodeType.Postnet:                    
                    SupportedCharacters(true, false, true);
                    break;
                case BarcodeType.QRCode:
                    SupportedCharacters(false, false, true);
                    break;
                case BarcodeType.UpcA:
                case BarcodeType.UpcE:
                    SupportedCharacters(true, false, true);
                    break;
            }
        }

        public BarcodeType BarcodeType { get { return _type; } }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Sets all three flags together, in the argument order upper-case, digits, special.
        /// </summary>
        private void SupportedCharacters(bool upperCase, bool digits, bool special)
        {
            _upperCaseOnly = upperCase;
            _digitsOnly = digits;
            _specialCharacters = special;
        }

        public bool UpperCaseOnly
        {
            get { return _upperCaseOnly; }
        }

        public bool DigitsOnly
        {
            get { return _digitsOnly; }
        }

        public bool IsSpecialCharactersAlloved
        {
            get { return _specialCharacters; }
        }
    }
}
