/*
 * Introductory wizard page with a "don't show again" choice kept in application settings; Next is
 * always enabled here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DYMO.CALROREX.MergePrint
{
	public partial class MergePrintGettingStartedPage : Page, IWizardPage
	{
		private readonly MergePrintWizard _wizard;

		public MergePrintGettingStartedPage(MergePrintWizard wizard)
		{
			_wizard = wizard;
			InitializeComponent();
		}

		/// <summary>
		/// Gets the element to be added to the wizard dialog.
		/// </summary>
		public System.Windows.FrameworkElement PageElement
		{
			get { return this; }
		}

		public void Activate()
		{
			// The checkbox is the inverse of the stored displayed flag, and Deactivate writes the
			// inverse back, so the two stay in step.
			DontShowPageAgainCheckBox.IsChecked = !Properties.Settings.Default.IsMergePrintWizardGettingStartedPageDisplayed;
			_wizard.WizardForm.NextButton.IsEnabled = true;
		}

		public void Deactivate()
		{
			Properties.Settings.Default.IsMergePrintWizardGettingStartedPageDisplayed = !DontShowPageAgainCheckBox.IsChecked.Value;
		}

		private void HelpStepsLinkHyperlink_Click(object sender, RoutedEventArgs e)
		{
			// Opens the help video page in the browser.
			UiUtils.ShowInBrowserUI("http://labels.example/software/docs/MergePrintVideo/mergePrintVid.html");
		}
	}
}
