using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DYMO.WPFCommon.MVVM;

namespace DYMO.CALROREX.LM500TS
{
    /// <summary>
    /// A font the wizard's text style lists offer.
    /// </summary>
    public class FontNameItem
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The font names and sizes the 500TS wizard offers for its label text.
    /// </summary>
    public static class SupportedFontInfo
    {
        public static IEnumerable<string> FontSizes
        {
            get { return DYMO.CALROREX.FontSizes.Default; }
        }

        public static IEnumerable<FontNameItem> FontNameItems
        {
            get { return Fonts.SystemFontFamilies.Select(f => f.Source).OrderBy(n => n).Select(n => new FontNameItem { Name = n }); }
        }
    }

    /// <summary>
    /// The text style chosen on the arrange-data page.
    /// </summary>
    public class TSLabelTextStyle : BasePropertyNotify
    {
        private string _fontName;
        private string _fontSizeAsString;

        public string FontName
        {
            get { return _fontName; }
            set
            {
                _fontName = value;
                OnPropertyChanged("FontName");
            }
        }

        public string FontSizeAsString
        {
            get { return _fontSizeAsString; }
            set
            {
                _fontSizeAsString = value;
                OnPropertyChanged("FontSizeAsString");
            }
        }
    }
}
