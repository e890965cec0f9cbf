/*
 * Runs DrameMex's Settings.SelectLanguage by reflection against a Culture value stored under the
 * current user's registry key, then checks the UI culture it picks; a specific culture such as
 * de-DE counts as unsupported and gives en.
 */
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using RootLibrary.WPF.Localization;
using Xunit;

namespace Tests._005
{
    public class SettingsTests
    {
        // Settings.SelectLanguage, the first step of the wizard's start: the stored culture if it is a supported one, else "en".
        [Theory]
        [InlineData("de", "de")]
        [InlineData("de-DE", "en")]
        [InlineData(null, "en")]
        public void SelectLanguageTakesTheStoredSupportedCulture(string stored, string expected)
        {
            var thread = Thread.CurrentThread;
            // Saved first because SelectLanguage changes the thread's cultures; the finally block
            // puts both back so later tests start from the same state.
            var (ui, culture) = (thread.CurrentUICulture, thread.CurrentCulture);
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\DYMO\CALROREX8"))
            {
                // The null case removes the value so the method finds no stored culture; passing
                // false keeps DeleteValue from throwing when the value is absent.
                if (stored == null) key.DeleteValue("Culture", false); else key.SetValue("Culture", stored);
                try
                {
                    Assembly.Load("DrameMex").GetType("DrameMex.Settings").GetMethod("SelectLanguage").Invoke(null, null);
                    Assert.Equal(expected, thread.CurrentUICulture.Name);
                    Assert.Equal(expected, LocalizeDictionary.Instance.Culture.Name);
                    Assert.Equal(culture, thread.CurrentCulture); // neutral cultures leave formatting alone
                }
                finally
                {
                    key.DeleteValue("Culture", false);
                    (thread.CurrentUICulture, thread.CurrentCulture) = (ui, culture);
                }
            }
        }
    }
}
