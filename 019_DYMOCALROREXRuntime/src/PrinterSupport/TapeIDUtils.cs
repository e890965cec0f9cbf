/*
 * Converts between TapeWidth values and two string forms: display names such as '12mm' and
 * identifiers such as 'Tape12mm'. All string matching is exact and case-sensitive. A null or
 * unmatched string gives null rather than throwing, because a switch on a null string falls
 * through every case.
 */
namespace DYMO.CALROREX.Runtime.PrinterSupport
{
    using DYMO.Common;

    public class TapeIDUtils
    {
        public static string TapeWidthToTapeName(TapeWidth tapeWidth)
        {
            // Any width without a case below gives the empty string.
            string tapeName = "";
            switch (tapeWidth)
            {
                case TapeWidth.tw6:
                    tapeName = "6mm";
                    break;
                case TapeWidth.tw9:
                    tapeName = "9mm";
                    break;
                case TapeWidth.tw12:
                    tapeName = "12mm";
                    break;
                case TapeWidth.tw19:
                    tapeName = "19mm";
                    break;
                case TapeWidth.tw24:
                    tapeName = "24mm";
                    break;
                case TapeWidth.tw41:
                    tapeName = "41mm";
                    break;
                case TapeWidth.tw54:
                    tapeName = "54mm";
                    break;
            }

            return tapeName;
        }

        public static TapeWidth? TapeNameToTapeWidth(string tapeName)
        {
            // Accepts bare names and DZ label names, including some HST variants. The 41 and 54 mm
            // widths are recognized only by '41.1mm DZ Label' and the 53.8mm names. As a result,
            // the '41mm' and '54mm' strings from TapeWidthToTapeName give null here; the round
            // trip holds only for 6 to 24 mm.
            switch (tapeName) 
            {
                case "6mm HST DZ Label":
                case "6mm DZ Label":
                case "6mm":
                    return TapeWidth.tw6;
                case "9mm DZ Label":
                case "9mm":
                    return TapeWidth.tw9;
                case "12mm HST DZ Label":
				case "12mm DZ Label":
				case "12mm":
					return TapeWidth.tw12;
				case "19mm DZ Label":
				case "19mm":
					return TapeWidth.tw19;
				case "24mm HST DZ Label":
				case "24mm DZ Label":
				case "24mm":
					return TapeWidth.tw24;
				case "41.1mm DZ Label":
					return TapeWidth.tw41;
				case "53.8mm HST DZ Label":
				case "53.8mm DZ Label":
					return TapeWidth.tw54;
            }

            return null;
        }

        public static TapeWidth? TapeIdToTapeWidth(string tapeId)
        {
            // Example: 'Tape19mm' gives tw19, but 'tape19mm' gives null because the match is
            // case-sensitive.
            switch (tapeId)
            {
                case "Tape6mm":
                    return TapeWidth.tw6;
                case "Tape9mm":
                    return TapeWidth.tw9;
                case "Tape12mm":
                    return TapeWidth.tw12;
                case "Tape19mm":
                    return TapeWidth.tw19;
                case "Tape24mm":
                    return TapeWidth.tw24;
                case "Tape41mm":
                    return TapeWidth.tw41;
                case "Tape54mm":
                    return TapeWidth.tw54;
            }

            return null;
        }

    }
}
