/*
 * Keeps the address fixer options in one shared instance whose values live in a nested Settings
 * object that XmlSerializer reads and writes. The private constructor starts from defaults, then
 * Load replaces them from AddressFixerSettings.xml in the app settings folder if that file exists.
 * The outer properties forward to the nested object, and Save writes it back over the file.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Windows;
using DYMO.AddressFixer;

namespace DYMO.CALROREX
{
    public class AddressFixerSettings
    {
        public static AddressFixerSettings Default = new AddressFixerSettings();

        private Settings _settings;

        /// <summary>
        /// Reading this path creates the settings folder when it is missing, so both Load and Save
        /// can open files in it.
        /// </summary>
        private static string SettingsFileName
        {
            get
            {
                string folder = App.AppSettingsFolder;
                Directory.CreateDirectory( folder );
                return Path.Combine( folder, "AddressFixerSettings.xml" );
            }
        }

        public AddressStandardization Standardization
        {
            get { return _settings.Standardization; }
            set { _settings.Standardization = value; }
        }

        public bool LeaveOutPunctuation
        {
            get { return _settings.LeaveOutPunctuation; }
            set { _settings.LeaveOutPunctuation = value; }
        }

        public SerializableDictionary<string, string> MixCaseDict
        {
            get { return _settings.MixCaseDict; }
            set { _settings.MixCaseDict = value; }
        }

        private AddressFixerSettings()
        {
            // Defaults are set before Load runs, so they remain in place when no file exists.
            _settings = new Settings(); // default
            Load();
        }

        /// <summary>
        /// XmlSerializer needs this type to be public and to have a public parameterless
        /// constructor.
        /// </summary>
        public class Settings
        {
            private AddressStandardization _standardization = AddressStandardization.UpperCase;
            private bool _leaveOutPunctuation = false;
            private SerializableDictionary<string, string> _mixCaseDict = new SerializableDictionary<string, string>();

            public Settings()
            {
                // Every new Settings gets these two pairs, including the fallback instance that
                // Load creates on error.
                _mixCaseDict["Ibm"] = "IBM";
                _mixCaseDict["Fedex"] = "FedEx";
            }

            public AddressStandardization Standardization
            {
                get { return _standardization; }
                set { _standardization = value; }
            }

            public bool LeaveOutPunctuation
            {
                get { return _leaveOutPunctuation; }
                set { _leaveOutPunctuation = value; }
            }

            public SerializableDictionary<string, string> MixCaseDict
            {
                get { return _mixCaseDict; }
                set { _mixCaseDict = value; }
            }
        }

        private void Load()
        {
            string filename = SettingsFileName;
            try
            {
                XmlSerializer serializer = new XmlSerializer( typeof( Settings ) );
                if ( File.Exists( filename ) )
                {
                    using ( FileStream stream = new FileStream( filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
                    {
                        // The 'as' cast leaves null for a result that is not a Settings, and Save
                        // checks for that case.
                        _settings = serializer.Deserialize( stream ) as Settings;
                    }
                }
            }
            catch ( Exception e )
            {
                System.Diagnostics.Trace.TraceError(
                    "AddressFixerSettings.Load: unable to load Settings from '{0}': {1}", filename, DYMO.CALROREX.Runtime.ExceptionUtils.GetExceptionTraceInfo( e ) );
                // A read or parse error is logged and the defaults are restored, so an unreadable
                // or corrupt file does not stop construction.
                _settings = new Settings();
            }
        }

        public void Save()
        {
            if ( _settings == null )
            {
                System.Diagnostics.Trace.TraceWarning( "AddressFixerSettings.Save: _settings is null" );
                return;
            }

            // FileMode.Create truncates an existing file, and any exception from writing it is not
            // caught here.
            using ( FileStream fs = new FileStream( SettingsFileName, FileMode.Create ) )
            {
                XmlSerializer xs = new XmlSerializer( typeof( Settings ) );
                xs.Serialize( fs, _settings );
            }
        }
    }
}
