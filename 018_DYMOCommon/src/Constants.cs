/*
 * Shared unit constants: twips, millimetres and centimetres per inch, points and DIPs per inch,
 * plus step sizes of one sixteenth inch and one millimetre, converted once through
 * LengthConverters into DIPs and twips.
 */
namespace DYMO.Common
{
    public static class Constants
    {
        public const int TWIPS = 1440;
        public const float MMPERINCH = 25.4f;
        public const float CMPERINCH = 2.54f;
        public const int TENS_MM_IN_INCH = 254;
        public const int POINTS = 72;
        public const double DIP = 96;

        /// <summary>
        /// Worked: 0.0625 inch × 96 gives 6 DIPs, and 1 mm gives 96 / 25.4, about 3.78 DIPs.
        /// </summary>
        public static double INCREMENT_ENGLISH_DIPS = LengthConverters.ToDIPS(0.0625, MeasureUnits.English);
        public static double INCREMENT_METRIC_DIPS = LengthConverters.ToDIPS(1, MeasureUnits.Metric);
        public static double INCREMENT_ENGLISH_INCHES = 0.0625;
        public static double INCREMENT_METRIC_MILLIMETERS = 1;
        /// <summary>
        /// Worked: 0.0625 × 1440 gives 90 twips, and 1 mm gives 56.7 twips.
        /// </summary>
        public static double INCREMENT_ENGLISH_TWIPS = LengthConverters.ToTWIPS(0.0625, MeasureUnits.English);
        public static double INCREMENT_METRIC_TWIPS = LengthConverters.ToTWIPS(1, MeasureUnits.Metric);

    }
}
