/*
 * Holds the font sizes offered in font lists as ascending text values, and steps a point size up
 * or down through them using the shared Default instance.
 */
namespace DYMO.CALROREX
{
    using System.Collections.ObjectModel;

    public class FontSizes : ObservableCollection <string>
    {
        public FontSizes()
            : base()
        { 
            Add("8");
            Add("9");
            Add("10");
            Add("11");
            Add("12");
            Add("14");
            Add("16");
            Add("18");
            Add("20");
            Add("22");
            Add("24");
            Add("26");
            Add("28");
            Add("36");
            Add("48");
            Add("72");
        }

        public static FontSizes Default = new FontSizes();

        /// <summary>The next size of the list above the point size (the largest stays).</summary>
        public static double Increase(double size)
        {
            // The forward scan relies on ascending order: 13 returns 14, and 72 or more returns
            // the size unchanged.
            foreach (string s in Default)
            {
                // Entries are parsed with the invariant culture, so they must use plain digits.
                double value = double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                if (value > size)
                    return value;
            }
            return size;
        }

        /// <summary>The next size of the list below the point size (the smallest stays).</summary>
        public static double Decrease(double size)
        {
            // Scans backward for the first smaller value: 8.5 returns 8, and 8 or less returns the
            // size unchanged.
            for (int i = Default.Count - 1; i >= 0; i--)
            {
                double value = double.Parse(Default[i], System.Globalization.CultureInfo.InvariantCulture);
                if (value < size)
                    return value;
            }
            return size;
        }
    }
}
