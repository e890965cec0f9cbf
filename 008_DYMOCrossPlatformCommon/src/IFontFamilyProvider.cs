/*
 * Supplies font families keyed by name with their attributes, a default family name, and
 * per-culture default and special-font checks.
 */
using System.Collections.Generic;

namespace DYMO.CrossPlatform.Common
{
	public interface IFontFamilyProvider
	{
		Dictionary<string, DYMOFontFamilyAttributes> FontFamilies { get; }
		string DefaultFontFamilyName { get; }

		string GetDefaultFontFamily(string cultureName);
		bool RequiresSpecialFont(string cultureName);
	}
}
