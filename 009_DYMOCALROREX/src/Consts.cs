namespace DYMO.CALROREX
{
	public static class Consts
	{
		/// <summary>
		/// Application header in window title bar, Help->About window, ...
		/// </summary>
		public const string AppTitle = "DYMO Label";

		/// <summary>
		/// Standard label file extension (used as default in SaveAs dialog in DYMO Label v7.8.8, and may be v7.8.7)
		/// </summary>
		public const string LabelFileExtension = ".label";

		/// <summary>
		/// Old CALROREX7 file format ("hidden" - option, not show in CALROREX UI), a.k.a. "Label Writer Labels"
		/// </summary>
		public const string Calrorex7LabelFileExtension = ".LWL";

		/// <summary>
		/// Maximum count of printed labels to keep in registry.
		/// </summary>
		public const int PrintedLabelsMaxCount = 24;

		/// <summary>
		/// Maximum count of saved to MyDocuments folder labels to keep in registry.
		/// </summary>
		public const int SavedLabelsMaxCount = 24;

		/// <summary>
		/// Maximum count of template labels.
		/// </summary>
		public const int RecentTemplatesMaxCount = 24;

		/// <summary>
		/// Compared case-insensitively through ToUpper. The extension must include the dot:
		/// ".Label" matches, "label" does not. Null throws.
		/// </summary>
		public static bool IsLabelFileExtension(string extension)
		{
			return extension.ToUpper() == LabelFileExtension.ToUpper();
		}

		public static bool IsCalrorex7LabelFileExtension(string extension)
		{
			// Same rule as IsLabelFileExtension: ".lwl" matches, "LWL" without the dot does not.
			return extension.ToUpper() == Calrorex7LabelFileExtension.ToUpper();
		}

	}
}
