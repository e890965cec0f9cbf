/*
 * Supplies the font families installed on the system and picks a default font family name for a UI
 * culture. FontFamilies builds its dictionary once from the WPF system font list and keeps it in a
 * static field, so every instance shares it. RequiresSpecialFont and GetDefaultFontFamily match
 * culture names, and DefaultFontFamilyName feeds the default thread UI culture into
 * GetDefaultFontFamily.
 */
using System;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Collections;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System.Globalization;
using System.Windows.Media;

namespace DYMO.LabelAPI.Windows
{
	[DYMOExport(typeof(IFontFamilyHelper), false)]
	public class FontFamilyHelper : IFontFamilyHelper
	{

		/// <summary>
		/// Built on the first read of FontFamilies and never rebuilt, so fonts installed later are
		/// not listed.
		/// </summary>
		private static Dictionary<string, DYMOFontFamilyAttributes> _fonts;
		public Dictionary<string, DYMOFontFamilyAttributes> FontFamilies
		{
			get
			{
				if (_fonts == null)
				{
					_fonts = new Dictionary<string, DYMOFontFamilyAttributes>();
					foreach (FontFamily family in Fonts.SystemFontFamilies)
					{
						string name = family.ToString();
						// A family name that repeats is added once.
						if (!_fonts.ContainsKey(name))
						{
							var attributes = new List<DYMOFontAttributes>();
							// Each family gets a single entry named after it that allows both
							// italic and bold, whatever faces are installed.
							attributes.Add(new DYMOFontAttributes() { FontName = name, CanBeItalic = true, CanBeBold = true });
							var dymoFamily = new DYMOFontFamilyAttributes() { FamilyName = name, FontAttributes = attributes };
							_fonts.Add(name, dymoFamily);
						}
					}
				}
				return _fonts;
			}
		}

        /// <summary>
        /// Check if the specified culture needs a special default font
        /// </summary>
        /// <param name="cultureName">Culture name</param>
        /// <returns>True if a special font is required, otherwise False</returns>
        public bool RequiresSpecialFont(string cultureName)
        {
            if (string.IsNullOrEmpty(cultureName))
                return false;
            // Only exact names match here, so a culture such as zh-Hant returns false.
            if (cultureName == "zh-Hans" || cultureName == "ja" || cultureName == "ko"  || cultureName == "hi" ||  cultureName == "ar"  || cultureName == "ru"  || cultureName == "vi"  || cultureName == "th")
                return true;
            return false;
        }

        /// <summary>
        /// Get the default font family name for the specified culture
        /// </summary>
        /// <param name="cultureName">Culture name</param>
        /// <returns>Default font family name</returns>
        public string GetDefaultFontFamily(string cultureName)
        {
            string defaultFontFamily = "Segoe UI";
            switch (cultureName)
            {
                case "hi":
                    defaultFontFamily = "Cambay";
                    break;
                case "ar":
                    defaultFontFamily = "Cairo";
                    break;
                case "ru":
                case "vi":
                    defaultFontFamily = "Noto Sans";
                    break;
                case "th":
                    defaultFontFamily = "Niramit";
                    break;
                case "ko":
                    defaultFontFamily = "Noto Sans KR";
                    break;
                case "ja":
                case "zh-Hans":
                    defaultFontFamily = "Noto Sans CJK JP";
                    break;
                // Besides the exact cases, any name starting with zh, such as zh-Hant, gets the
                // CJK family; all others, including the invariant culture's empty name, keep Segoe
                // UI.
                default:
                    if(cultureName.StartsWith("zh"))
                    {
                        defaultFontFamily = "Noto Sans CJK JP";
                    }
                    break;
            }

            return defaultFontFamily;
        }

        public string DefaultFontFamilyName
        {
            get
            {
                CultureInfo defaultCultureInfo = CultureInfo.DefaultThreadCurrentUICulture;
                // Arial applies only when no default thread UI culture has been set; a set culture
                // always goes through GetDefaultFontFamily.
                if (defaultCultureInfo == null)
                    return "Arial";

                return GetDefaultFontFamily(defaultCultureInfo.Name);
            }
        }
    }
}
