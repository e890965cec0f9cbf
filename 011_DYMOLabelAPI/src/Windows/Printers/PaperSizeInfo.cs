namespace DYMO.LabelAPI.Windows.Printers
{
	/// <summary>
	/// One media size of the printer's print capabilities: option name, display name and size.
	/// </summary>
	public class PaperSizeInfo
	{
		public string OptionName { get; }
		public string DisplayName { get; }
		public int Width { get; }
		public int Height { get; }

		public PaperSizeInfo(string optionName, string displayName, int width, int height)
		{
			OptionName = optionName;
			DisplayName = displayName;
			Width = width;
			Height = height;
		}
	}
}
