/*
 * Maps a BarcodeError value to a CalrorexHelp topic constant through one switch, with one case for
 * each listed error.
 */
using DYMO.Common;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Turns a barcode validation error into the help topic that explains it.
    /// </summary>
    public static class BarcodeErrorConverter
    {
        /// <summary>
        /// -1 when no help topic covers the error.
        /// </summary>
        public static int BarcodeErrorToHelpID(BarcodeError error)
        {
            // The names on the two sides do not always match. OddCount pairs with BC_EvenNumChar,
            // and HasHighChars with BC_NonASCIIchar, so pair new cases by meaning.
            switch (error)
            {
                case BarcodeError.InvalidChar: return CalrorexHelp.BC_InvalidChar;
                case BarcodeError.TooLong: return CalrorexHelp.BC_TextTooLong;
                case BarcodeError.NoText: return CalrorexHelp.BC_NoText;
                case BarcodeError.Unsupported: return CalrorexHelp.BC_UnsupportedForm;
                case BarcodeError.NumericOnly: return CalrorexHelp.BC_NumbersOnly;
                case BarcodeError.OddCount: return CalrorexHelp.BC_EvenNumChar;
                case BarcodeError.HasControl: return CalrorexHelp.BC_ControlChar;
                case BarcodeError.HasLowerCase: return CalrorexHelp.BC_UpperCaseOnly;
                case BarcodeError.HasHighChars: return CalrorexHelp.BC_NonASCIIchar;
                case BarcodeError.PostnetLength: return CalrorexHelp.BC_PostnetLength;
                case BarcodeError.LibLength: return CalrorexHelp.BC_LibraryLength;
                case BarcodeError.PlanetLength: return CalrorexHelp.BC_PlanetLength;
                // Any error not listed above, whatever its value, gets -1.
                default: return -1;
            }
        }
    }
}
