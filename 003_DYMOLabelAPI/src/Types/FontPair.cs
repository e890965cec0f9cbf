namespace DYMO.CrossPlatform.Common
{
    /// <summary> A font family name and whether it is a custom (user-installed) font. </summary>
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
