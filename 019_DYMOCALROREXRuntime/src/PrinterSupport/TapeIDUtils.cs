namespace DYMO.CALROREX.Runtime.PrinterSupport
{
    using DYMO.Common;

    public class TapeIDUtils
    {
        /// <summary>
        /// Widths not listed here, W32mm among them, give an empty string.
        /// </summary>
        public static string TapeWidthToTapeName(TapeWidth tapeWidth)
        {
            string tapeName = "";
            switch (tapeWidth)
            {
                case TapeWidth.W6mm:
                    tapeName = "6mm";
                    break;
                case TapeWidth.W9mm:
                    tapeName = "9mm";
                    break;
                case TapeWidth.W12mm:
                    tapeName = "12mm";
                    break;
                case TapeWidth.W19mm:
                    tapeName = "19mm";
                    break;
                case TapeWidth.W24mm:
                    tapeName = "24mm";
                    break;
                case TapeWidth.W41mm:
                    tapeName = "41mm";
                    break;
                case TapeWidth.W54mm:
                    tapeName = "54mm";
                    break;
            }

            return tapeName;
        }

        /// <summary>
        /// Accepts plain widths and DZ label names, matched exactly and case-sensitively. W41mm and
        /// W54mm are reached only through the "41.1mm" and "53.8mm" DZ names, so the "41mm" and
        /// "54mm" produced by TapeWidthToTapeName map to null here.
        /// </summary>
        public static TapeWidth? TapeNameToTapeWidth(string tapeName)
        {
            switch (tapeName) 
            {
                case "6mm HST DZ Label":
                case "6mm DZ Label":
                case "6mm":
                    return TapeWidth.W6mm;
                case "9mm DZ Label":
                case "9mm":
                    return TapeWidth.W9mm;
                case "12mm HST DZ Label":
				case "12mm DZ Label":
				case "12mm":
					return TapeWidth.W12mm;
				case "19mm DZ Label":
				case "19mm":
					return TapeWidth.W19mm;
				case "24mm HST DZ Label":
				case "24mm DZ Label":
				case "24mm":
					return TapeWidth.W24mm;
				case "41.1mm DZ Label":
					return TapeWidth.W41mm;
				case "53.8mm HST DZ Label":
				case "53.8mm DZ Label":
					return TapeWidth.W54mm;
            }

            return null;
        }

        /// <summary>
        /// No id maps to W32mm; unknown ids, null included, give null.
        /// </summary>
        public static TapeWidth? TapeIdToTapeWidth(string tapeId)
        {
            switch (tapeId)
            {
                case "Tape6mm":
                    return TapeWidth.W6mm;
                case "Tape9mm":
                    return TapeWidth.W9mm;
                case "Tape12mm":
                    return TapeWidth.W12mm;
                case "Tape19mm":
                    return TapeWidth.W19mm;
                case "Tape24mm":
                    return TapeWidth.W24mm;
                case "Tape41mm":
                    return TapeWidth.W41mm;
                case "Tape54mm":
                    return TapeWidth.W54mm;
            }

            return null;
        }

    }
}
