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
}
