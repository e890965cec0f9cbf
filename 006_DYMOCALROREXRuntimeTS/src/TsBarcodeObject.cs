/*
 * Wraps a runtime BarcodeObject and keeps the TS-side barcode type and size enums beside it.
 * TsLabel helpers convert between the two sets of values. The constructor and ReadTsFormat both
 * set the runtime type, and they give the text embedding from that type by one rule: None for Code
 * 128B and Code 39, Half for the rest. WriteTsFormat emits code, type, layout and size child
 * elements, and ReadTsFormat fills an existing instance from them. The static IsValidBarcodeData
 * checks length and characters for each symbology, separately from the Data setter.
 */
using System;
using System.Xml;
using System.Windows;
using System.Collections.Generic;

using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.Runtime.TS
{
    /// <summary>
    /// Represents a barcode object
    /// </summary>
    public class TsBarcodeObject : ITsObject
    {
        /// <summary>
        /// Data and HRTPosition read through this object rather than through stored copies, and
        /// GetRuntimeObject returns it.
        /// </summary>
        private readonly BarcodeObject _calrorexBarcode;
        /// <summary>
        /// Type and Size return these cached enums. ReadTsFormat is the only member that changes
        /// them after construction, and it updates the runtime type and size at the same time.
        /// </summary>
        private TsBarcodeType _type;
        private TsBarcodeSize _size;
        #region Constructor

        /// <summary>
        /// Creates a new TsBarcodeObject
        /// </summary>
        public TsBarcodeObject(string data, TsBarcodeType type, TsBarcodeSize size,
            DYMO.Common.HumanReadablePosition hrtPosition)
        {
            // The first argument is always an empty string. The type and size are converted
            // through TsLabel before they reach the runtime object.
            _calrorexBarcode = new BarcodeObject("", TsLabel.ToCalrorexBarcodeType(type), data, TsLabel.ToCalrorexBarcodeSize(size),
                hrtPosition);

            // Code 128B and Code 39 keep the text out of the bars (the device's SWAPPACK layout).
            // Every other symbology embeds it half (the device's ROTATED layout).
            if (type == TsBarcodeType.CODE128B ||
                type == TsBarcodeType.CODE39)
                _calrorexBarcode.HRTEmbedding = BarcodeRenderer.HRTEmbedding.None;
            else
                _calrorexBarcode.HRTEmbedding = BarcodeRenderer.HRTEmbedding.Half;

            _type = type;
            _size = size;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the copy from the runtime object's text, type, size and HRT position, turning the
        /// type and size back into TS enums, rather than from _type and _size. The constructor then
        /// works out the embedding again.
        /// </summary>
        public TsBarcodeObject Clone()
        {

            return new TsBarcodeObject(_calrorexBarcode.BarcodeText, 
                TsLabel.ToBarcodeType(_calrorexBarcode.BarcodeType),
                TsLabel.ToBarcodeSize(_calrorexBarcode.BarcodeSize), 
                _calrorexBarcode.BarcodeHRTPosition);

        }	
        #endregion


        #region Properties

        /// <summary>
        /// The setter stores the value unchecked. Callers that need checked data call
        /// IsValidBarcodeData first.
        /// </summary>
        public string Data
        {
            get
            {
                return _calrorexBarcode.BarcodeText;
            }
            set
            {
                _calrorexBarcode.BarcodeText = value;
            }
        }

        public TsBarcodeSize Size
        {
            get
            {
                return _size;
            }
        }

        public TsBarcodeType Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// This is changed only by ReadTsFormat, through the layout element.
        /// </summary>
        public DYMO.Common.HumanReadablePosition HRTPosition
        {
            get
            {
                return _calrorexBarcode.BarcodeHRTPosition;
            }
        }

        #endregion


        #region ITsObject Members

        public LabelObject GetRuntimeObject()
        {
            return _calrorexBarcode;
        }
        
        #region label file persistance

        /// <summary>
        /// node must have an OwnerDocument. An XmlDocument passed in directly has none, so
        /// CreateElement would then throw. The type is written by name, for example "CODE39", and
        /// the size by number through "D" format, so medium becomes "5".
        /// </summary>
        public void WriteTsFormat(XmlNode node)
        {
            XmlElement barcodeNode;

            barcodeNode = node.OwnerDocument.CreateElement(Consts.BarcodeCodeTag);
            barcodeNode.InnerText = _calrorexBarcode.BarcodeText;
            node.AppendChild(barcodeNode);

            barcodeNode = node.OwnerDocument.CreateElement(Consts.BarcodeTypeTag);
            barcodeNode.InnerText = Enum.GetName(typeof(TsBarcodeType), _type);
            node.AppendChild(barcodeNode);

            barcodeNode = node.OwnerDocument.CreateElement(Consts.BarcodeLayoutTag);
            barcodeNode.InnerText = TsLabel.ToTsBarcodeLayout(_calrorexBarcode.BarcodeHRTPosition).ToString();
            node.AppendChild(barcodeNode);

            barcodeNode = node.OwnerDocument.CreateElement(Consts.BarcodeSizeTag);
            barcodeNode.InnerText = Enum.Format(typeof(TsBarcodeSize), _size, "D");
            node.AppendChild(barcodeNode);
        }

        /// <summary>
        /// Each of the four child elements must be present. If one is missing, SelectSingleNode
        /// returns null and reading InnerText throws.
        /// </summary>
        public void ReadTsFormat(XmlNode barcodeNode)
        {
            XmlNode subNode;

            subNode = barcodeNode.SelectSingleNode(Consts.BarcodeCodeTag);
            _calrorexBarcode.BarcodeText = subNode.InnerText;

            subNode = barcodeNode.SelectSingleNode(Consts.BarcodeTypeTag);
            // _type is assigned inside the call, so the cached enum and the runtime type change in
            // one step. Size is handled the same way below.
            _calrorexBarcode.BarcodeType = TsLabel.ToCalrorexBarcodeType(_type = TsLabel.ToBarcodeType(subNode.InnerText));
            // This repeats the constructor's embedding rule so that it follows the newly read
            // type.
            _calrorexBarcode.HRTEmbedding = (_type == TsBarcodeType.CODE128B || _type == TsBarcodeType.CODE39)
                ? BarcodeRenderer.HRTEmbedding.None : BarcodeRenderer.HRTEmbedding.Half;

            subNode = barcodeNode.SelectSingleNode(Consts.BarcodeLayoutTag);
            // The layout text turns straight into the runtime HRT position. Nothing is cached on
            // this side.
            _calrorexBarcode.BarcodeHRTPosition = TsLabel.ToCalrorexHRTPosition(subNode.InnerText);

            subNode = barcodeNode.SelectSingleNode(Consts.BarcodeSizeTag);
            _calrorexBarcode.BarcodeSize = TsLabel.ToCalrorexBarcodeSize(_size = TsLabel.ToBarcodeSize(subNode.InnerText));
        }
        #endregion

        #endregion

        #region Barcode data validation stuff

        /// <summary>
        /// These are the non-alphanumeric characters Code 39 accepts besides upper-case letters and
        /// digits.
        /// </summary>
        static char[] code39symbols = new char[] { '-', '.', ' ', '$', '/', '+', '%' };

        /// <summary>
        /// These are the symbols Code 128B accepts besides letters of either case and digits.
        /// </summary>
        static char[] code128Bsymbols = new char[] {' ', '!', '#', '$', '\'', 
                                                        '(', ')', '*', '+', 
                                                        ',', '-', '.', '/', 
                                                        ':','\"', '&', ';',
                                                        '<', '=', '>', '?', 
                                                        '@', '[', '\\', ']', 
                                                        '^', '_', '`', '{', 
                                                        '|','}', '~', '%'};



        /// <summary>
        /// Null or empty data, and any type without a case, return false. EAN8, EAN13, UPCE and
        /// UPCA need exactly 7, 12, 6 and 11 digits. Code 39 and Code 128B allow up to 20
        /// characters from their sets. For example, EAN8 with "1234567" passes, but "12345678"
        /// fails on length.
        /// </summary>
        public static bool IsValidBarcodeData(TsBarcodeType type, string data)
        {
            if (string.IsNullOrEmpty(data))
                return false;

            switch (type)
            {
                case TsBarcodeType.EAN8:
                    {
                        if (data.Length == 7 && IsDigitsOnly(data))
                            return true;
                        break;
                    }
                case TsBarcodeType.EAN13:
                    {
                        if (data.Length == 12 && IsDigitsOnly(data))
                            return true;
                        break;
                    }
                case TsBarcodeType.CODE39:
                    {
                        if (data.Length <= 20 && IsDigitsLettersOnly(data, true, code39symbols))
                            return true;
                        break;
                    }
                case TsBarcodeType.CODE128B:
                    {
                        if (data.Length <= 20 && IsDigitsLettersOnly(data, false, code128Bsymbols))
                            return true;
                        break;
                    }
                case TsBarcodeType.UPCE:
                    {
                        if (data.Length == 6 && IsDigitsOnly(data))
                            return true;
                        break;
                    }
                case TsBarcodeType.UPCA:
                    {
                        if (data.Length == 11 && IsDigitsOnly(data))
                            return true;
                        break;
                    }
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Char.IsDigit accepts any Unicode decimal digit, not only 0 to 9.
        /// </summary>
        private static bool IsDigitsOnly(string data)
        {
            char[] chars = data.ToCharArray();

            foreach (char c in chars)
            {
                if (!Char.IsDigit(c)) return false;
            }
            return true;
        }

        /// <summary>
        /// Char.IsLetterOrDigit accepts Unicode letters too. For Code 39 with upperCaseOnly,
        /// "AB-12" passes, while "ab" fails at the first lower-case letter. Any character that is
        /// neither a letter nor a digit must be in allowedSymbols.
        /// </summary>
        private static bool IsDigitsLettersOnly(string data, bool upperCaseOnly, char[] allowedSymbols)
        {
            char[] chars = data.ToCharArray();

            foreach (char c in chars)
            {
                if (Char.IsLetterOrDigit(c))
                {
                    // test case
                    if (upperCaseOnly && Char.IsLower(c))
                        return false;
                    else
                        // OK
                        continue;
                }
                else
                {
                    // test if it's an allowed symbol 
                    if (IsAllowedSymbol(c, new List<char>(allowedSymbols)) == false)
                        return false;
                }

            }
            return true;
        }

        /// <summary>
        /// The check is a linear Contains over the pool.
        /// </summary>
        private static bool IsAllowedSymbol(char test, List<char> pool)
        {
            return pool.Contains(test);
        }
        #endregion
    }
}
