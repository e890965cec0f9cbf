/*
 * Maps a theme name to the component path of its Theme.xaml, falling back to the Default entry for
 * any name not in the table.
 */
#region Imports

using System.Collections.Generic;

#endregion

namespace DYMO.WPFCommon
{
    public static class ThemeManager
    {
        public static string GetThemeURI(string theme)
        {
            // Default must remain a key of Themes or this lookup throws; e.g. "Custom" yields
            // "DYMO.WPFCommon;component/Themes/Dymo/Theme.xaml".
            var defaultThemeURI = Themes[Default];

            if (Themes.ContainsKey(theme))
            {
                defaultThemeURI = Themes[theme];
            }

            return "DYMO.WPFCommon;component/Themes/" + defaultThemeURI;
        }

        public static string Default = "Dymo";

        public static Dictionary<string, string> Themes = new Dictionary<string, string>
            {
                {"Base", "Base/Theme.xaml"},
                {"Dymo", "Dymo/Theme.xaml"},
                {"Brand_3M", "Brand_3M/Theme.xaml"},
                {"Ugly", "Ugly/Theme.xaml"}
            };
    }
}
