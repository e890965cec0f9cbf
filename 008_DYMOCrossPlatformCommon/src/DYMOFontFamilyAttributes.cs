using System.Collections.Generic;

namespace DYMO.CrossPlatform.Common
{
	/// <summary>
	/// A font family and the faces it offers.
	/// </summary>
	public class DYMOFontFamilyAttributes
	{
		public string FamilyName { get; set; }
		public List<DYMOFontAttributes> FontAttributes { get; set; }
		public bool IsCustomFont { get; set; }
	}

	public class DYMOFontAttributes
	{
		public string FontName { get; set; }
		public bool CanBeItalic { get; set; }
		public bool CanBeBold { get; set; }
	}

	/// <summary>
	/// A font name offered in font lists, and whether it is a custom (not installed) font.
	/// </summary>
	public class FontPair
	{
		public FontPair(string fontName, bool isCustomFont)
		{
			FontName = fontName;
			IsCustomFont = isCustomFont;
		}

		public string FontName { get; private set; }
		public bool IsCustomFont { get; private set; }
	}
}
