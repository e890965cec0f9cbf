/*
 * Holds one paper size as an option name, a display name and whole-number width and height. The
 * constructor sets all four, only getters expose them, and none are checked.
 */
namespace DYMO.CALROREX.Runtime
{
	public class PaperSizeInfo
	{
		public string OptionName { get { return _optionName; } }
		public string DisplayName { get { return _displayname; } }
		public int Width { get { return _width; } }
		public int Height {get { return _height; } }

		private string _optionName;
		private string _displayname;
		private int _width;
		private int _height;

		public PaperSizeInfo(string optionName, string displayName, int width, int height)
		{
			_optionName = optionName;
			_displayname = displayName;
			_width = width;
			_height = height;
		}
	}
}
