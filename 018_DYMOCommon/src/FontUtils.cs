/*
 * Looks up installed system fonts by name, ignoring case, and reports whether a family or a given
 * style of it exists. Every check goes through GetFontFamily, which builds a fresh
 * InstalledFontCollection on each call; GetMediaFontFamily builds a WPF font family only after
 * that lookup finds the name.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;

namespace DYMO.Common
{
	public class FontUtils
	{
		public static bool DoesFontExist(string font)
		{
			var fontFamily = GetFontFamily(font);
			return fontFamily != null;
		}

		public static bool DoesFontStyleExist(string font, FontStyle fontStyle)
		{
			var fontFamily = GetFontFamily(font);
			return fontFamily != null && fontFamily.IsStyleAvailable(fontStyle);
		}

		public static FontFamily GetFontFamily(string font)
		{
			FontFamily fontFamily;
			using (var installedFontCollection = new InstalledFontCollection())
			{
				// Get the array of FontFamily objects. 
				var fontFamilies = installedFontCollection.Families;
				// Both names are lowercased, so a name that differs only in case still matches;
				// when nothing matches the result is null.
				fontFamily = fontFamilies.FirstOrDefault(f => f.Name.ToLower().Equals(font.ToLower()));
			}
			return fontFamily;
		}

		public static System.Windows.Media.FontFamily GetMediaFontFamily(string font)
		{
			System.Windows.Media.FontFamily fontFamily = null;
			if (DoesFontExist(font))
			{
				fontFamily = new System.Windows.Media.FontFamily(font);
			}
			return fontFamily;
		}
	}
}
