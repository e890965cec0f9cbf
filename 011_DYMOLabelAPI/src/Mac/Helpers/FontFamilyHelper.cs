/*
 * Supplies the macOS font families offered for label text and picks a default family for a UI
 * culture. FontFamilies builds a static dictionary on first read from the system's available
 * families, minus a fixed exclusion list. DefaultFontFamilyName reads the default thread UI
 * culture and passes its name to GetDefaultFontFamily, which matches lowercased culture or
 * language names against fixed cases. RequiresSpecialFont flags a fixed set of exact culture
 * codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System.Globalization;

namespace DYMO.LabelAPI.Mac.Helpers
{
	[DYMOExportAttribute(typeof(IFontFamilyHelper), false)]
    public class FontFamilyHelper : IFontFamilyHelper
    {
        #region IFontFamilyHelper

        /// <summary>
        /// Static cache shared by every instance. It is filled once on the first read of
        /// FontFamilies and never rebuilt, so families installed later are not listed.
        /// </summary>
        private static Dictionary<string, DYMOFontFamilyAttributes> _fonts;

        public Dictionary<string, DYMOFontFamilyAttributes> FontFamilies
        {
            get
            {
                if (_fonts == null)
                {
                    _fonts = new Dictionary<string, DYMOFontFamilyAttributes>();
                    // Takes the family names macOS reports through AppKit's shared font manager.
                    string[] fontFamilies = NSFontManager.SharedFontManager.AvailableFontFamilies;
                    fontFamilies = RemoveUnsupportedMacFonts(fontFamilies);
                    foreach (string fontFamily in fontFamilies)
                    {
                        // Skips a family name that is already present, since Dictionary.Add would
                        // throw on a duplicate key.
                        if (!_fonts.ContainsKey(fontFamily))
                        {
                            List<DYMOFontAttributes> fontFamilyAttributes = new List<DYMOFontAttributes>();
                            // Each family gets one attribute entry with the family name as font
                            // name and both bold and italic allowed, without looking at the faces
                            // the family actually has.
                            fontFamilyAttributes.Add(new DYMOFontAttributes { FontName = fontFamily, CanBeItalic = true, CanBeBold = true });
                            DYMOFontFamilyAttributes fontAttributes = new DYMOFontFamilyAttributes { FamilyName = fontFamily, FontAttributes = fontFamilyAttributes };
                            _fonts.Add(fontFamily, fontAttributes);
                        }
                    }
                }
                return _fonts;
            }
        }

        /// <summary>
        /// Removes font families that are not supported by label editor.
        /// Fonts that are removed are usually "graphic" fonts that don't make sense to use in editor.
        /// </summary>
        /// <param name="fontFam">Array of supported font families</param>
        /// <returns>Array of supported font families filtered</returns>
        private string[] RemoveUnsupportedMacFonts(string[] fontFam)
        {
            //prepare lists
            var fontFams = fontFam.ToList();

            // Matching is by exact, case-sensitive name. A family such as "STIXTwoText" is not in
            // the list and stays, while "STIXGeneral" is removed.
            var unsupFonts =  new [] {"Al Bayan","Al Nile","Al Tarikh","Apple Braille",
				"Apple Color Emoji","Arial Hebrew","Arial Hebrew Scholar",
				"Baghdad","Beirut","Damascus","DecoType Naskh",
				"Devanagari MT","DiwanKufi","DiwanThuluth","Farah","Farisi","GB18030 Bitmap",
				"Geeza Pro","Guajarati MT","Gurmukhi MT","ITF Devanagari","ITF Devanagari Marathi",
				"Kailasa","Kaiti Scholar",
				"Kannada MN","Kannada Sangam MN",
				"Khmer MN","Khmer Sangam MN",
				"Kokonor","Krungthep","KufiStandardGK",
				"Mishafi","Muna","Nadeem",
				"Noto Sans Kannada","Noto Sans Myanmar",
				"Noto Sans Oriya","Noto Serif Myanmar",
				"STIXIntegrals", "STIXSize", "STIXVariants","Diwan Kufi",
				"Diwan Thuluth","Gujarati MT","Mishafi Gold","Mshtakan","New Peninim MT",
				"Noto Nastaliq Urdu","Noto Sans Arabic",
				"Noto Sans Devanagari","Noto Sans Thai",
				"Raanana","STIXIntegralsD","STIXIntegralsSM",
				"STIXIntegralsUp","STIXIntegralsUpD",
				"STIXIntegralsUpSm","STIXNonUnicode",
				"STIXSizeFiveSym","STIXSizeFourSym",
				"STIXSizeOneSym","STIXSizeThreeSym","STIXSizeTwoSym","Symbol",
				"Waseem","Zapf Dingbats", "STIXGeneral", "STIXIntegralsSm", "Corsiva Hebrew",
				 "Sana"}; //STIX fonts not supported on purpose

            // RemoveAll drops every occurrence of an excluded name. The result keeps the system's
            // order.
            fontFams.RemoveAll(w=> unsupFonts.Contains(w));

            return fontFams.ToArray();
        }

        public string DefaultFontFamilyName
        {
            get
            {
                CultureInfo cultureInfoApp = CultureInfo.DefaultThreadCurrentUICulture;
                // With no default UI culture set the answer is "Arial", whereas a set culture with
                // no matching case falls back to "Helvetica" in GetDefaultFontFamily.
                return cultureInfoApp == null ? "Arial" : GetDefaultFontFamily(cultureInfoApp.Name);
            }
        }

        public string GetDefaultFontFamily(string cultureName)
        {
            string fontFamilyName = "Helvetica";
            // The name is lowercased before matching, so "zh-Hans" becomes "zh-hans" and maps to
            // "Noto Sans CJK JP". A regional name like "ru-RU" matches no case and returns
            // "Helvetica". A null name throws here.
            string cult = cultureName.ToLower();
            switch (cult)
            {
                case "hindi":
                case "hi":
                    fontFamilyName = "Cambay";                    
                    break;

                case "arabic":
                case "ar":
                    fontFamilyName = "Cairo";
                    break;

                case "russian":
                case "vietnamese":
                case "ru":
                case "vi":
                    fontFamilyName = "Noto Sans";
                    break;

                case "thai":
                case "th":
                    fontFamilyName = "Niramit";
                    break;

                case "ko":
                case "korean":
                case "kr":
                    fontFamilyName = "Noto Sans KR";
                    break;

                // Simplified Chinese shares the Japanese CJK family rather than having its own.
                case "zh-hans":
                case "japanese":
                case "chinese":
                case "kotoeri":
                case "scim":
                case "ja":
                    fontFamilyName = "Noto Sans CJK JP";
                    break;
            }

            return fontFamilyName;
        }

        public bool RequiresSpecialFont(string cultureName)
        {
            // Unlike GetDefaultFontFamily, these comparisons are case-sensitive and not
            // lowercased. "zh-Hans" returns true but "zh-hans" or "ru-RU" return false.
            if (string.IsNullOrEmpty(cultureName)) return false;
            if (cultureName == "zh-Hans" || cultureName == "ja" || cultureName == "ko" || cultureName == "hi" || cultureName == "ar" || cultureName == "ru" || cultureName == "vi" || cultureName == "th")
                return true;
            return false;
        }

        #endregion
    }
}
