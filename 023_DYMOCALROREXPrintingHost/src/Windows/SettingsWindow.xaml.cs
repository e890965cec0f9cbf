/*
 * Fills the controls from the given settings and writes them back only in the OK handler, so
 * cancelling leaves the settings object unchanged.
 */
using DYMO.CALROREX.Printing.Service;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace DYMO.CALROREX.Printing.Host
{
	/// <summary>
	/// Edits the language, single-port and autostart settings of the given (cloned) settings.
	/// </summary>
	public partial class SettingsWindow : Window
	{
		readonly Settings _settings;

		public SettingsWindow(Settings settings)
		{
			_settings = settings;
			InitializeComponent();

			// Each language code becomes a CultureInfo; an unknown code throws
			// CultureNotFoundException.
			cbxLanguage.ItemsSource = Settings.Languages.Select(l => CultureInfo.GetCultureInfo(l)).ToList();
			cbxLanguage.SelectedItem = settings.LanguageInfo;
			chkSinglePort.IsChecked = settings.ForcePort;
			chkAutostart.IsChecked = settings.AutoStart;
		}

		void OnOk(object sender, RoutedEventArgs e)
		{
			// With no selection, the existing language is kept.
			if (cbxLanguage.SelectedItem != null)
				_settings.LanguageInfo = (CultureInfo)cbxLanguage.SelectedItem;
			// Unchecked and indeterminate (null) both store false.
			_settings.ForcePort = chkSinglePort.IsChecked == true;
			_settings.AutoStart = chkAutostart.IsChecked == true;
			DialogResult = true;
		}
	}
}
