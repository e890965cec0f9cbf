/*
 * Holds process-wide defaults for label objects: a font that callers may replace, a font color
 * taken from the system control-text color, and a culture built from a fixed culture identifier.
 * All three are static fields, so a font set anywhere applies to every later reader.
 */
using System.Globalization;
using System.Windows;

namespace DYMO.CALROREX.Runtime
{
    public static class CALROREXDefaults
    {
        public static FontInfo LabelObjectFont
        {
            get { return _labelObjectFont; }

            // Null is ignored and the previous font stays, so the getter never returns null.
            set
            {
                if (value != null)
                {
                    _labelObjectFont = value;
                }
            }
        }

        public static System.Windows.Media.Color LabelObjectFontColor
        {
            get { return _labelObjectFontColor; }
        }

        public static CultureInfo CultureInfo
        {
            get { return _cultureInfo; }
        }

        static FontInfo _labelObjectFont = new FontInfo("Arial", 16.0, FontInfo.Style.None);
        static readonly System.Windows.Media.Color _labelObjectFontColor = System.Windows.SystemColors.ControlTextColor;
        static readonly CultureInfo _cultureInfo = new CultureInfo(1033);
    }
}
