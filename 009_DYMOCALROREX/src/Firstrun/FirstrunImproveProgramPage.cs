/*
 * Sets up the data-collection opt-in page of the first-run wizard. On activation it picks a
 * default from the market region of the chosen location, shows it in the checkbox and stores it in
 * the tracking setting at once. When the wizard processes the page, the checkbox state is written
 * back to that same setting.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.CALROREX.Firstrun
{
    public partial class FirstrunImproveProgramPage : UserControl , WPFFirstrunWizardFrm.IWizardPage
    {
        private string _bannerText = CALROREXFirsrunStrings.ProductImprovementProgram;

        public string BannerText
        {
            get { return _bannerText; }
            set{ _bannerText = value; }
        }

        /// <summary>
        /// Return the the user control that contains the page controls.
        /// </summary>
        public UIElement PageControl
        {
            get { return this; }
        }

        public void ProcessPageData(Window wizardForm)
        {
            // IsChecked is a nullable bool, so comparing it with true turns both unchecked and
            // indeterminate into false.
            CALROREX.DataTracking.DataTrackingSettings.Default.IsDataTrackingEnabled = optinCkb.IsChecked.Equals(true);
            
        }

        public void Activate(WPFFirstrunWizardFrm wizard)
        {
            var locationPage = wizard.Pages.FirstOrDefault(p => p is FirstrunLocationPage) as FirstrunLocationPage;
            string location = locationPage.GetLocation();
            if (string.IsNullOrEmpty(location))
            {
                location = Properties.Settings.Default.CurrentLocation;
            }
            // Only locations in the America region start opted in; every other region starts opted
            // out.
            bool enableDataCollection = L10n.GetMarketRegionForLocation(location) == DYMO.Common.MarketRegion.America;

            optinCkb.IsChecked = enableDataCollection;

            DataTracking.DataTrackingSettings.Default.IsDataTrackingEnabled = enableDataCollection;

        }

        /// <summary>
        /// Activation runs right away, so the default comes from the wizard's location page as it
        /// stands when this page is built.
        /// </summary>
        public FirstrunImproveProgramPage(WPFFirstrunWizardFrm wizard)
        {
            InitializeComponent();
            Activate(wizard);
        }

        private void moreInfoURL_Click(object sender, RoutedEventArgs e)
        {
            UiUtils.ShowInBrowserUI(WebSiteIntegration.ProductImprovementUrl);
        }

    }
}
