/*
 * Controls the modal settings window, which edits a cloned Settings object handed in by the
 * caller. AwakeFromNib fills the language combo box from Settings.Languages, sets the port
 * controls and applies the current language to the window text. A language change takes effect at
 * once by switching the thread's UI culture, while the port and single-port choice are written to
 * the settings only on OK. OK and Cancel end the modal session with codes 1 and 0, which the
 * caller uses to keep or drop the edits.
 */
using System;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;

using DYMO.CALROREX.Printing.Service;

using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.AppKit;

namespace DYMO.CALROREX.Printing.Host
{
	[Register("ConfigurationWindowController")]
	public class ConfigurationWindowController : NSWindowController
	{
        Settings _settings;
        /// <summary>
        /// Deferred LINQ query over Settings.Languages; its order matches the combo box list built
        /// from it, so a combo index maps straight to ElementAt.
        /// </summary>
        IEnumerable<CultureInfo> _languages;

        #region Constructors

        // Called when created from unmanaged code
        public ConfigurationWindowController (IntPtr handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ConfigurationWindowController (NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public ConfigurationWindowController () : base ("ConfigurationWindow")
        {
            Initialize();
        }

		#endregion

		/// <summary>
		/// Used by the tray menu. Stores the clone to edit and maps each language name in
		/// Settings.Languages to a CultureInfo; unlike the other constructors, it does not call
		/// Initialize.
		/// </summary>
		public ConfigurationWindowController(Settings settings) : base ("ConfigurationWindow")
		{
            _settings = settings;
            _languages = Settings.Languages.Select(l => CultureInfo.GetCultureInfo(l));
		}

        #region Outlets

        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnOk { get; set; }

        [Outlet]
        NSButton btnUseSinglePort { get; set; }

        [Outlet]
        NSComboBox cbxLanguage { get; set; }

        [Outlet]
        NSStepper stpPort { get; set; }

        [Outlet]
        NSTextField txtLanguage { get; set; }

        [Outlet]
        NSTextField txtPort { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (btnCancel != null)
            {
                btnCancel.Dispose();
                btnCancel = null;
            }

            if (btnOk != null)
            {
                btnOk.Dispose();
                btnOk = null;
            }

            if (btnUseSinglePort != null)
            {
                btnUseSinglePort.Dispose();
                btnUseSinglePort = null;
            }

            if (txtLanguage != null)
            {
                txtLanguage.Dispose();
                txtLanguage = null;
            }

            if (cbxLanguage != null)
            {
                cbxLanguage.Dispose();
                cbxLanguage = null;
            }

            if (stpPort != null)
            {
                stpPort.Dispose();
                stpPort = null;
            }

            if (txtPort != null)
            {
                txtPort.Dispose();
                txtPort = null;
            }
        }

        #endregion

        void Initialize()
        {
        }

		//strongly typed window accessor
		public new ConfigurationWindow Window
		{
		    get
		    {
		        return (ConfigurationWindow)base.Window;
		    }
		}

        public override void AwakeFromNib()
        {
			// With UsesDataSource set, the combo box asks the data source for the item count,
			// values and completions instead of keeping its own item list.
			cbxLanguage.VisibleItems = 20;
			cbxLanguage.Completes = true;
			cbxLanguage.UsesDataSource = true;

			cbxLanguage.DataSource = new CultureInfoDataSource(_languages);
			cbxLanguage.SelectItem(IndexOfCurrentLanguage());
			setLanguage(_settings.LanguageInfo);

            // The port controls start from Settings.Default rather than _settings; the clone made
            // in Configure begins with the same values.
            btnUseSinglePort.State = Settings.Default.ForcePort ? NSCellStateValue.On : NSCellStateValue.Off;

            stpPort.IntegerValue = Settings.Default.PortNumber;
            // The text field only mirrors the stepper, so it is filled from the stepper's value.
            txtPort.StringValue = stpPort.IntegerValue.ToString();

            // Applies the checkbox state, so the port controls start enabled only when a single
            // port is forced.
            setPortEnabled();
        }

		/// <summary>
		/// Position of _settings.Language in _languages, matched on the culture name returned by
		/// ToString, or -1 when the stored name is not in the list.
		/// </summary>
		private int IndexOfCurrentLanguage()
		{
			var i = 0;

			foreach(var di in _languages)
            {
				if(di.ToString().Equals(_settings.Language)) {
					return i;
				}    
				i++;
            }

			return -1;
		}

        /// <summary>
        /// Switching the thread's UI culture changes which resource assembly StringsMac reads, so
        /// the labels set below, and later text on this thread, come out in the new language.
        /// </summary>
        private void setLanguage(CultureInfo lang)
        {
            Thread.CurrentThread.CurrentUICulture = lang;
            Window.Title = StringsMac.LocalizedString("AppTitle");
			txtLanguage.StringValue = StringsMac.LocalizedString("SettingsLanguage");
            btnUseSinglePort.Title = StringsMac.LocalizedString("SettingsSinglePort");
            btnOk.Title = StringsMac.LocalizedString("SettingsOK");
            btnCancel.Title = StringsMac.LocalizedString("SettingsCancel");
        }

		[Action("btnCancelClick:")]
		void btnCancelClick (NSObject sender)
		{
            // Code 0 tells Configure the dialog was cancelled, so the edited _settings is not
            // saved.
            NSApplication.SharedApplication.StopModalWithCode(0);
            Close();
		}

		[Action("btnOkClick:")]
		void btnOkClick (NSObject sender)
		{
            // Clamps the stepper value into StartPort..EndPort: a value above EndPort is saved as
            // EndPort, and one below StartPort as StartPort.
            _settings.PortNumber = Math.Max(Math.Min(stpPort.IntegerValue, Settings.EndPort), Settings.StartPort);
            _settings.ForcePort = btnUseSinglePort.State == NSCellStateValue.On;
            // Code 1 makes Configure merge and save the edited settings.
            NSApplication.SharedApplication.StopModalWithCode(1);
            Close();
		}
        [Action("btnUseSinglePortClick:")]
        void btnUseSinglePortClick(MonoMac.Foundation.NSObject sender)
        {
            setPortEnabled();
        }

        /// <summary>
        /// The port stepper and text field can be used only while the single-port checkbox is on.
        /// </summary>
        private void setPortEnabled()
        {
            var enabled = btnUseSinglePort.State == NSCellStateValue.On;
            stpPort.Enabled = enabled;
            txtPort.Enabled = enabled;
        }
        [Action("stpPortClick:")]
        void stpPortClick(MonoMac.Foundation.NSObject sender)
        {
            txtPort.StringValue = stpPort.IntegerValue.ToString();
        }

		[Action("cbxLanguageChanged:")]
		void cbxLanguageChanged (MonoMac.Foundation.NSObject sender)
		{
            // A negative index means nothing is selected, so the current language is kept.
            if (cbxLanguage.SelectedIndex < 0)
                return;
            _settings.LanguageInfo = _languages.ElementAt(cbxLanguage.SelectedIndex);
            setLanguage(_settings.LanguageInfo);
		}

		/// <summary>
		/// Supplies the combo box with each language's native name, in the same order as
		/// _languages, and answers completion and lookup with case-insensitive comparison.
		/// </summary>
		private class CultureInfoDataSource : NSComboBoxDataSource
		{
			private List<string> list;

			public CultureInfoDataSource(IEnumerable<CultureInfo> languages)
			{
				list = new List<string>();

				foreach (var item in languages)
				{
					list.Add(item.NativeName);
				}
			}

			public override string CompletedString (NSComboBox comboBox, string uncompletedString)
			{
				// Returns the first native name that starts with the typed text, ignoring case, or
				// null when none matches.
				return list.Find(n => n.StartsWith(uncompletedString, StringComparison.InvariantCultureIgnoreCase));
			}

			public override int ItemCount (NSComboBox comboBox)
			{
				return list.Count;
			}

			public override int IndexOfItem (NSComboBox comboBox, string value)
			{
				// Case-insensitive exact match; -1 when the text is not a listed name.
				return list.FindIndex(n => n.Equals(value, StringComparison.InvariantCultureIgnoreCase));
			}

			public override MonoMac.Foundation.NSObject ObjectValueForItem (NSComboBox comboBox, int index)
			{
				return (NSString)list[index];
			}
		}
    }
}
