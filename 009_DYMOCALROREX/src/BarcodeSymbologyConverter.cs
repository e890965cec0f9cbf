/*
 * Value converter that turns a BarcodeType into its display name for text bindings. The names are
 * fixed English strings, and the culture and parameter arguments are not used.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DYMO.Common;

namespace DYMO.CALROREX
{
    public class BarcodeSymbologyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // IsAssignableFrom(typeof(string)) is true for both string and object targets, so
            // either gets a name. Any other target type, or a value that is not a BarcodeType,
            // null included, gives null.
            if (value is BarcodeType && targetType.IsAssignableFrom(typeof(string)))
            {
                switch ((BarcodeType) value)
                {
                    case BarcodeType.Codabar:
                        return "Codabar";
                    case BarcodeType.CodabarLibL:
                        return "Codabar Library, L-R";
                    case BarcodeType.CodabarLibR:
                        return "Codabar Library, R-L";
                    case BarcodeType.Code128A:
                        return "Code 128-A";
                    case BarcodeType.Code128Auto:
                        return "Code 128 Auto";
                    case BarcodeType.Code128B:
                        return "Code 128-B";
                    case BarcodeType.Code128C:
                        return "Code 128-C";
                    case BarcodeType.Code128Ean:
                        return "UCC/EAN 128";
                    case BarcodeType.Code2of5:
                        return "Interleaved 2 of 5";
                    case BarcodeType.Code39:
                        return "Code 39 (Code 3 of 9)";
                    case BarcodeType.Code39CS:
                        return "Code 39 w/Mod 43 Checksum";
                    case BarcodeType.Code39LibL:
                        return "Code 39 Library, L-R";
                    case BarcodeType.Code39LibR:
                        return "Code 39 Library, R-L";
                    case BarcodeType.Ean13:
                        return "EAN 13";
                    case BarcodeType.Ean8:
                        return "EAN 8";
                    case BarcodeType.Itf14:
                        return "ITF-14";
                    case BarcodeType.Pdf417:
                        return "PDF 417";
                    case BarcodeType.Planet:
                        return "PLANET";
                    case BarcodeType.Postnet:
                        return "POSTNET";
                    case BarcodeType.QRCode:
                        return "QR Code";
                    case BarcodeType.UpcA:
                        return "UPC A";
                    case BarcodeType.UpcE:
                        return "UPC E";
                    case BarcodeType.IMail:
                        return "Intelligent Mail Barcode";
                }
                // Enum values without a case, such as Unknown or MaxiCodeMode2, give an empty
                // string rather than null.
                return string.Empty;
            }
            return null;
        }

        /// <summary>
        /// Hands the value back unchanged, so a two-way binding sends the display string to the
        /// source, not a BarcodeType.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
