/*
 * Handles the interface language: a fixed list of culture names, matching by culture name or by
 * the display name from Tools.PrettyName, and persisting the chosen value in the registry.
 * CurrentCulture loads lazily from the registry on its first read and writes back on every set.
 * Culture builds a CultureInfo straight from the cached field, so it depends on CurrentCulture
 * having been read or set first. Reading checks the current-user hive, then the local-machine
 * hive, and validates the result against the supported list.
 */
using DYMO.Common;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class LanguageControlHelpers
    {
        /// <summary>
        /// Order matters here. The first entry is the default LoadCurrentCulture falls back to, and
        /// LoadInterfaceLanguages lists display names in this order.
        /// </summary>
        private static readonly string[] _supportedCultures = new string[]
        {
            "cs",
            "da",
            "de",
            "en",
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
            "sk",
            "tr"
        };

        /// <summary>
        /// The CurrentCulture getter fills this cache lazily, and an empty string means nothing has
        /// been loaded yet.
        /// </summary>
        private static string _currentCulture = "";

        /// <summary>
        /// This relative key path is opened under HKEY_CURRENT_USER for writing, and under
        /// HKEY_CURRENT_USER then HKEY_LOCAL_MACHINE for reading.
        /// </summary>
        private const string CultureKey = @"Software\DYMO\CALROREX8";
        private const string CultureValue = @"Culture";

        private static void SettingsSavingEventHandler(object sender, CancelEventArgs e)
        {
            SaveCurrentCulture(_currentCulture);
        }

        /// <summary>
        /// Produces one display name per supported culture the system can resolve. Cultures whose
        /// lookup throws are dropped, so the list can be shorter than the supported list.
        /// </summary>
        public static List<string> LoadInterfaceLanguages()
        {
            List<string> languages = new List<string>();
            // Reading CurrentCulture here loads the cached culture from the registry as a side
            // effect.
            string s = CurrentCulture;
            CultureInfo ssca = CultureInfo.CurrentCulture;
            foreach (string culture in SupportedCultures)
            {
                CultureInfo sca = null;
                try { sca = CultureInfo.GetCultureInfo(culture); }
                catch (Exception) { } // culture may not exist, ignore

                if (sca != null)
                    languages.Add(Tools.PrettyName(sca.NativeName, sca));
            }

            return languages;
        }

        public static IEnumerable<string> SupportedCultures { get { return _supportedCultures; } }
        /// <summary>
        /// Accepts either a culture name such as "fr-CA" or the display name LoadInterfaceLanguages
        /// produces, so entries from the language list and stored names both match.
        /// </summary>
        public static bool IsCultureSupported(string culture)
        {
            foreach (var supported in _supportedCultures)
            {
                CultureInfo info = null;
                try { info = CultureInfo.GetCultureInfo(supported); }
                catch (Exception) { } // culture may not exist, ignore
                if (Tools.PrettyName(info.NativeName, info) == culture || info.Name == culture)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the same way as IsCultureSupported. If nothing matches, it returns the
        /// CultureInfo built for the last list entry instead of null.
        /// </summary>
        public static CultureInfo GetSupportedCultureInfo(string culture)
        {
            CultureInfo info = null;
            foreach (var supported in _supportedCultures)
            {

                try { info = CultureInfo.GetCultureInfo(supported); }
                catch (Exception) { } // culture may not exist, ignore
                if (Tools.PrettyName(info.NativeName, info) == culture || info.Name == culture)
                    return info;
            }

            return info;
        }

        #region Registry functions
        /// <summary>
        /// The getter loads lazily. The setter updates the cache and writes the registry without
        /// checking the value against the supported list.
        /// </summary>
        public static string CurrentCulture
        {
            get
            {
                if (string.IsNullOrEmpty(_currentCulture))
                    _currentCulture = LoadCurrentCulture();
                return _currentCulture;
            }
            set
            {
                _currentCulture = value;
                SaveCurrentCulture(_currentCulture);
            }
        }

        public static CultureInfo Culture
        {
            get
            {
                return CultureInfo.GetCultureInfo(_currentCulture);
            }
        }

        /// <summary>
        /// Stores the string value with the DYMO CALROREX application's registry information for storage between 
        /// application runs
        /// </summary>
        /// <param name="value">Value to store in the registry entry</param>
        public static void SaveCurrentCulture(string value)
        {
            // CreateSubKey opens the key or creates it under the current user, so writing needs no
            // earlier setup.
            RegistryKey registry = Registry.CurrentUser.CreateSubKey(CultureKey);

            if (registry != null)
                registry.SetValue(CultureValue, value);
        }

        /// <summary>
        /// Loads a string value with the DYMO CALROREX application's registry information for storage between 
        /// application runs
        /// </summary>

        public static string LoadCurrentCulture()
        {
            // HKEY_CURRENT_USER is read first. HKEY_LOCAL_MACHINE is read only if that gives no
            // string or an empty one.
            RegistryKey registry = Registry.CurrentUser.OpenSubKey(CultureKey);
            string value = "";

            if (registry != null)
            {
                object ret = registry.GetValue(CultureValue, "");
                // A value of another registry type, such as a DWORD, is ignored and leaves value
                // empty.
                if (ret is string)
                    value = ret as string;

            }

            // look in the HKLM if no HKCU entry.
            if (value == "")
            {
                registry = Registry.LocalMachine.OpenSubKey(CultureKey);

                if (registry != null)
                {
                    object ret = registry.GetValue(CultureValue, "");
                    if (ret is string)
                        value = ret as string;
                }
            }
            // IsCultureSupported also accepts display names, so a stored display name is returned
            // as is, not converted to a culture name.
            if (IsCultureSupported(value))
                return value;

            // if the value read from the registry is not a supported value, return the default value.
            return _supportedCultures[0];
        }
        #endregion
    }

}
