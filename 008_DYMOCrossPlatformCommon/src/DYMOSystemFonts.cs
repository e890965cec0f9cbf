/*
 * Supplies the font families offered to the app, taken from an IFontFamilyProvider that the
 * service locator resolves on first use. When the current UI culture needs special fonts, a fixed
 * per-culture list replaces the provider's families. The constructor fills FontFamilies from the
 * provider unless the SDK is running on macOS, where FontFamilies stays null. Instance creates one
 * shared object on first access, and later reads return it.
 */
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System.Collections.Generic;
using System.Globalization;

namespace DYMO.CrossPlatform.Common
{
    public class DYMOSystemFonts
    {
        #region Member(s)
        private static DYMOSystemFonts _instance = null;
        private IFontFamilyProvider _provider = null;

        /// <summary>
        /// Keys are matched exactly against CultureInfo.Name, so "zh-Hans" matches but "zh-CN" does
        /// not. Only these cultures can get a substituted list.
        /// </summary>
        private readonly Dictionary<string, List<string>> _fontsForCulture = new Dictionary<string, List<string>>()
        {
            {"ar", new List<string>{ "Noto Sans Arabic", "Amiri", "Cairo", "Katibeh", "Markazi Text", "Scheherazade" } },
            {"hi", new List<string>{ "Cambay", "Asar Regular", "Eczar", "Kurale Regular", "Laila", "Mukta", "Noto Sans","Noto Sans Devanagari", "Sahitya", "Vesper Libre"} },
            {"ru", new List<string>{ "Noto Sans", "Didact Gothic Regular", "Fira Sans Condensed", "PT Sans Web", "Roboto", "Roboto Condensed", "Roboto Mono", "Roboto Slab", "Ubuntu Mono"} },
            {"vi", new List<string>{ "Noto Sans", "Roboto", "Roboto Condensed", "Roboto Mono", "Roboto Slab", "Alegreya Sans", "Dancing Script", "Lora", "Muli", "Noto Serif", "Patrick Hand", "QuickSand", "Source Sans Pro" } },
            {"th", new List<string>{ "Noto Sans Thai", "Fahkwang", "K2D", "Maitree", "Mitr", "Niramit", "Sarabun" } },
            {"ja", new List<string>{ "Noto Sans CJK JP", "Noto Sans JP Regular", "Noto Sans TC Regular", "Noto Serif SC", "Noto Serif JP", "Noto Sans SC" } },
            {"ko", new List<string>{ "Noto Sans KR", "Noto Serif KR", "NanumGothic", "NanumMyeongjo" } },
            {"zh-Hans", new List<string>{ "Noto Sans CJK JP", "Noto Sans SC", "Noto Serif SC", "ZCOOL XiaoWei" } }
        };
        #endregion

        #region Constructor(s)
        public DYMOSystemFonts()
        {
            // On macOS with the SDK running, the provider is not asked here. FontFamilies then
            // stays null, and so does the fallback result of SupportedFontsForCurrentLanguage.
            if (!DYMOSDKHelper.IsSDKRunning || DYMOSDKHelper.Platform != EOperatingSystem.MacOS)
            {
                this.FontFamilies = this.Provider.FontFamilies;
            }
        }
        #endregion

        #region Properties
        public static DYMOSystemFonts Instance
        {
            get
            {
                // Built on the first read and reused for all later reads.
                if (_instance == null)
                {
                    _instance = new DYMOSystemFonts();
                }

                return _instance;
            }
        }

        public Dictionary<string, DYMOFontFamilyAttributes> FontFamilies { get; private set; }

        public virtual Dictionary<string, DYMOFontFamilyAttributes> SupportedFontsForCurrentLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.DefaultThreadCurrentUICulture;
                // The provider decides whether special fonts are needed. The same name must also
                // be a key of _fontsForCulture, because the indexer below throws
                // KeyNotFoundException for any other name.
                if (culture != null && this.RequiresSpecialFont(culture.Name))
                {
                    // A new dictionary is built on every read, so changes a caller makes to it are
                    // not kept.
                    Dictionary<string, DYMOFontFamilyAttributes> fonts = new Dictionary<string, DYMOFontFamilyAttributes>();
                    foreach (string fontName in _fontsForCulture[culture.Name])
                    {
                        // Each listed name becomes a family holding one style entry under the same
                        // name, marked as able to be both bold and italic.
                        DYMOFontFamilyAttributes dymoFontFamily = new DYMOFontFamilyAttributes()
                        {
                            FamilyName = fontName,
                            FontAttributes = new List<DYMOFontAttributes>()
                            {
                                new DYMOFontAttributes()
                                {
                                    FontName = fontName,
                                    CanBeItalic = true,
                                    CanBeBold = true,
                                }
                            }
                        };
                        // Names within one culture's list are distinct, so Add never meets a
                        // duplicate key here.
                        fonts.Add(fontName, dymoFontFamily);
                    }

                    return fonts;
                }

                // Return normal fonts
                return this.FontFamilies;
            }
        }

        public string DefaultFontFamilyName 
        { 
            get
            {
                return this.Provider.DefaultFontFamilyName;
            }
        }

        /// <summary>
        /// The provider maps the culture name to its default family, independent of the fixed lists
        /// above.
        /// </summary>
        public string GetDefaultFontFamilyName(string cultureName)
        {
            return this.Provider.GetDefaultFontFamily(cultureName);
        }


        #endregion

        #region Method(s)

        public bool RequiresSpecialFont(string cultureName)
        {
            return this.Provider.RequiresSpecialFont(cultureName);
        }

        /// <summary>
        /// With no argument, DefaultThreadCurrentUICulture is used. That property is null until
        /// something sets it, and in that case the method returns false instead of asking the
        /// provider.
        /// </summary>
        public bool RequiresSpecialFont(CultureInfo culture = null)
        {
            if (culture == null)
            {
                culture = CultureInfo.DefaultThreadCurrentUICulture;
            }

            if (culture == null)
            {
                return false;
            }

            return this.RequiresSpecialFont(culture.Name);
        }

        #endregion

        #region Property Access

        private IFontFamilyProvider Provider
        {
            get
            {
                // The ?? assignment resolves the provider once and caches it in _provider, so
                // later reads skip the service locator.
                return _provider ?? (_provider = ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<IFontFamilyProvider>());
            }
        }

        #endregion
    }
}
