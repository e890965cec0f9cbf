/*
 * Builds a table of installed font families from SkiaSharp's default font manager, once per
 * process, after dropping a fixed list of excluded family names. Each family gets a single
 * attribute entry that marks it as able to be bold and italic. The class also maps a culture name
 * to a default family name and reports which culture names need a special font. The table is held
 * in a static field, so every instance shares the first result.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using SkiaSharp;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DYMO.LabelAPI.Mac.Helpers
{
    [DYMOExport(typeof(IFontFamilyProvider))]
    public class FontFamilyProvider : IFontFamilyProvider
    {
        /// <summary>
        /// Null until the first read of FontFamilies, then shared by all instances and never
        /// rebuilt, so fonts installed later do not appear.
        /// </summary>
        private static Dictionary<string, DYMOFontFamilyAttributes> _fonts;

        public Dictionary<string, DYMOFontFamilyAttributes> FontFamilies
        { 
            get
            {
                if (_fonts != null)
                    return _fonts;

                _fonts = new Dictionary<string, DYMOFontFamilyAttributes>();

                var families = SKFontManager.Default.FontFamilies.ToArray();
                // Filtering happens before the table is built, so excluded names never reach the
                // dictionary.
                families = RemoveUnsupportedMacFonts(families);

                foreach (var family in families)
                {
                    // Guards Dictionary.Add, which throws on a duplicate key; if the font manager
                    // reports the same name twice, the first one is kept.
                    if (!_fonts.ContainsKey(family))
                    {
                        var list = new List<DYMOFontAttributes>();
                        list.Add(new DYMOFontAttributes() { FontName = family, CanBeItalic = true, CanBeBold = true }); // assume all fonts supports bold and italic - can be changed for some
                        var familyAttributes = new DYMOFontFamilyAttributes { FamilyName = family, FontAttributes = list };
                        _fonts.Add(family, familyAttributes);
                    }
                }

                return _fonts;
            }
        }

        private string[] RemoveUnsupportedMacFonts(string[] fontFam)
        {
            var fonts = fontFam.ToList();
            // Matching is exact and case-sensitive, because string equality is ordinal; "symbol"
            // would not be removed, but "Symbol" would.
            var unsupFonts = new string[] { "Al Bayan", "Al Nile", "Al Tarikh", "Apple Braille", "Apple Color Emoji", "Arial Hebrew", "Arial Hebrew Scholar", "Baghdad", "Beirut", "Damascus", "DecoType Naskh", "Devanagari MT", "DiwanKufi", "DiwanThuluth", "Farah", "Farisi", "GB18030 Bitmap", "Geeza Pro", "Guajarati MT", "Gurmukhi MT", "ITF Devanagari", "ITF Devanagari Marathi", "Kailasa", "Kaiti Scholar", "Kannada MN", "Kannada Sangam MN", "Khmer MN", "Khmer Sangam MN", "Kokonor", "Krungthep", "KufiStandardGK", "Mishafi", "Muna", "Nadeem", "Noto Sans Kannada", "Noto Sans Myanmar", "Noto Sans Oriya", "Noto Serif Myanmar", "STIXIntegrals", "STIXSize", "STIXVariants",  "Diwan Kufi", "Diwan Thuluth", "Gujarati MT", "Mishafi Gold", "Mshtakan", "New Peninim MT", "Noto Nastaliq Urdu", "Noto Sans Arabic", "Noto Sans Devanagari", "Noto Sans Thai", "Raanana", "STIXIntegralsD", "STIXIntegralsSM", "STIXIntegralsUp", "STIXIntegralsUpD", "STIXIntegralsUpSm", "STIXNonUnicode", "STIXSizeFiveSym", "STIXSizeFourSym", "STIXSizeOneSym", "STIXSizeThreeSym", "STIXSizeTwoSym", "Symbol", "Waseem", "Zapf Dingbats",  "STIXGeneral", "STIXIntegralsSm", "Corsiva Hebrew", "Sana" };

            // RemoveAll drops every occurrence of each excluded name, not just the first.
            fonts.RemoveAll(w => unsupFonts.Contains(w));

            return fonts.ToArray();
        }

        public string DefaultFontFamilyName
        {
            get
            {
                // Reads only the process-wide default UI culture, which stays null unless it has
                // been set; that case gives "Arial" rather than GetDefaultFontFamily's
                // "Helvetica".
                var currentCulture = CultureInfo.DefaultThreadCurrentUICulture;
                if (currentCulture == null)
                    return "Arial";

                return GetDefaultFontFamily(currentCulture.Name);
            }
        }

        public string GetDefaultFontFamily(string cultureName)
        {
            var defaultFont = "Helvetica";

            // cultureName must be non-null. Lowercasing makes "ZH-Hans" and "zh-hans" reach the
            // same case. Only the listed strings match: "ja" gives "Noto Sans CJK JP", while
            // "ja-JP" or "en-US" fall through to "Helvetica".
            switch (cultureName.ToLower())
            {
                case "hi":
                case "hindi":
                    defaultFont = "Cambay";
                    break;
                case "ar":
                case "arabic":
                    defaultFont = "Cairo";
                    break;
                case "vi":
                case "russian":
                case "ru":
                case "vietnamese":
                    defaultFont = "Noto Sans";
                    break;
                case "th":
                case "thai":
                    defaultFont = "Niramit";
                    break;
                case "ja":
                case "chinese":
                case "kotoeri":
                case "zh-hans":
                case "scim":
                case "japanese":
                    defaultFont = "Noto Sans CJK JP";
                    break;
                case "ko":
                case "korean":
                case "kr":
                    defaultFont = "Noto Sans KR";
                    break;
            }

            return defaultFont;
        }

        public bool RequiresSpecialFont(string cultureName)
        {

            if (string.IsNullOrEmpty(cultureName))
                return false;

            // The comparison is exact and case-sensitive, unlike GetDefaultFontFamily, so
            // "zh-Hans" returns true but "zh-hans" returns false.
            if (cultureName == "zh-Hans" || cultureName == "ja" || cultureName == "ko" || cultureName == "hi" || cultureName == "ar" || cultureName == "ru" || cultureName == "vi" || cultureName == "th")
                return true;

            return false;
        }
    }
}
