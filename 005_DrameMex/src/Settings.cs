/*
 * Picks the wizard's display language. A culture name is read from the registry, current user
 * first and then local machine, and is accepted only if it is in the supported list; otherwise the
 * first entry is used. SelectLanguage applies the result to the UI thread and to the localization
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace DrameMex
{
    using System.Diagnostics;
    using System.Globalization;
    using System.Threading;
    using Microsoft.Win32;
    using RootLibrary.WPF.Localization;

    class Settings
    {
        private const string CultureKey = "Software\\DYMO\\CALROREX8";

        private const string CultureValue = "Culture";

        private const string LocationValue = "Location";

        /// <summary>
        /// The order matters because the first entry is the fallback culture.
        /// </summary>
        private static readonly string[] _supportedCultures = new[]
        {
            "en",
            "cs",
            "da",
            "de",
            "es",
            "es-CO",
            "fi",
            "fr",
            "fr-CA",
            "hu",
            "it",
            "nl",
            "no",
            "pl",
            "pt",
            "pt-BR",
            "sv",
            "tr",
            "zh-Hans"
        };

        private static string LoadCurrentCulture()
        {
            Func<RegistryKey, string> readStringFunction = key =>
            {
                using (RegistryKey keyEx = key.OpenSubKey(CultureKey))
                {
                    return keyEx == null ? null : keyEx.GetValue(CultureValue) as string;
                }
            };

            string culture = readStringFunction(Registry.CurrentUser);
            // A missing or empty per-user value falls through to the machine-wide value.
            if (string.IsNullOrEmpty(culture))
                culture = readStringFunction(Registry.LocalMachine);

            // IsCultureSupported compares exactly and with case, so "en-US" or "EN" is not
            // accepted and yields the fallback "en".
            if (!string.IsNullOrEmpty(culture) && IsCultureSupported(culture))
                return culture;

            return _supportedCultures[0];
        }

        public static IEnumerable<string> SupportedCultures
        {
            get { return _supportedCultures; }
        }

        public static bool IsCultureSupported(string culture)
        {
            foreach (var c in _supportedCultures)
            {
                if (c == culture)
                    return true;
            }
            return false;
        }

        public static void SelectLanguage()
        {
            string currentCulture = LoadCurrentCulture();
            CultureInfo ci = null;

            try
            {
                ci = new CultureInfo(currentCulture, true);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Unable to create ui culture {0}: {1}", currentCulture, ex.Message);
            }

            // If the name cannot be turned into a CultureInfo, the thread keeps its existing UI
            // culture.
            if (ci == null)
                ci = Thread.CurrentThread.CurrentUICulture;

            Thread.CurrentThread.CurrentUICulture = ci;
            LocalizeDictionary.Instance.Culture = ci;
            
			// Only a specific culture such as pt-BR also becomes the formatting culture; a neutral
			// one such as de changes only the UI language.
			if (!ci.IsNeutralCulture)
			{
				Thread.CurrentThread.CurrentCulture = ci;
			}
        }
    }
}
