/*
 * Supplies font information for label rendering on Windows: a cached list of installed font
 * families and culture-based default font names. FontFamilies fills a static dictionary from WPF's
 * system font list on first read and returns that same instance on later reads.
 * DefaultFontFamilyName reads the application's default UI culture and maps its name through
 * GetDefaultFontFamily. Segoe UI is the fallback for a culture name with no specific entry.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System.Windows;
using System.Windows.Media;

namespace DYMO.LabelAPI.Windows
{
	[DYMOExportAttribute(typeof(IFontFamilyProvider), true)]
	public class FontFamilyProvider : IFontFamilyProvider
	{
		/// <summary>
		/// Static, so the cache is shared by every instance; it stays null until FontFamilies is
		/// first read.
		/// </summary>
		private static Dictionary<string, DYMOFontFamilyAttributes> _fonts;

		public Dictionary<string, DYMOFontFamilyAttributes> FontFamilies
		{
			get
			{
				if (_fonts != null)
				{
					return _fonts;
				}

				_fonts = new();

				try
				{
					foreach (var item in Fonts.SystemFontFamilies)
					{
						string? fontName = item.ToString();
						// When a family name appears more than once, the first entry is kept and
						// the rest are skipped.
						if (!_fonts.ContainsKey(fontName))
						{
							// Every family gets one entry marked as able to be italic and bold,
							// whatever faces are actually installed.
							var fontAttrs = new List<DYMOFontAttributes>()
							{
								new() { FontName = fontName,
										CanBeItalic = true,
										CanBeBold   = true,
								}
							};

							var fontFamily = new DYMOFontFamilyAttributes
							{
								FamilyName = fontName,
								FontAttributes = fontAttrs
							};
							_fonts.Add(fontName, fontFamily);
						}
					}

				}
				catch (Exception ex)
				{
					DYMOLog.Error(ex);
					throw;
				}

				return _fonts;
			}
		}


		public bool RequiresSpecialFont(string cultureName)
		{
			if (string.IsNullOrEmpty(cultureName))
				return false;

			// The match is exact, so "ja-JP" or "zh-Hant" return false here.
			if (cultureName == "zh-Hans"  ||
				cultureName == "ja"       ||
				cultureName == "ko"       ||
				cultureName == "hi"       ||
				cultureName == "ar"       ||
				cultureName == "ru"       ||
				cultureName == "vi"       ||
				cultureName == "th")
			{
				return true;
			}

			return false;
		}

		public string GetDefaultFontFamily(string cultureName)
		{
			//Callers should call RequiresSpecialFont before calling GetDefaultFontFamily
			string fontFamilyName = "Segoe UI";
			switch (cultureName)
			{
				case "hi":
					fontFamilyName = "Cambay";
					break;
				case "ar":
					fontFamilyName = "Cairo";
					break;
				case "ru":
				case "vi":
					fontFamilyName = "Noto Sans";
					break;
				case "th":
					fontFamilyName = "Niramit";
					break;
				case "ko":
					fontFamilyName = "Noto Sans KR";
					break;
				case "ja":
				case "zh-Hans":
					fontFamilyName = "Noto Sans CJK JP";
					break;
				default:
					// Other Chinese culture names, such as "zh-Hant" or "zh-TW", also get the CJK
					// font; names like "en-US" or "ja-JP" keep Segoe UI.
					if (cultureName.StartsWith("zh"))
						fontFamilyName = "Noto Sans CJK JP";
					break;
			}

			return fontFamilyName;
		}

		public string DefaultFontFamilyName
		{
			get
			{
				// This is null unless the application has set a default UI culture for its
				// threads.
				System.Globalization.CultureInfo? cultureInfo = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture;
				if (cultureInfo == null)
				{
					//if no App culture is set, default to Arial
					return "Arial";
				}

				//get fallback font family
				return GetDefaultFontFamily(cultureInfo.Name);
			}
		}
	}
}
