/*
 * Shows the registration page of the first-run wizard, whose explanation text depends on the
 * market region of the chosen location. Product registration starts when the page is processed
 * with its checkbox ticked.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Web;


using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Registration;

namespace DYMO.CALROREX.Firstrun
{
    public partial class FirstrunRegistrationPage : UserControl, WPFFirstrunWizardFrm.IWizardPage
    {
        private string _bannerText = CALROREXFirsrunStrings.ProductRegistration;

        public string BannerText
        {
            get { return _bannerText; }
            set { _bannerText = value; }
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
            // Registration runs only for an explicit true; unchecked or indeterminate skip it.
            if (registerNowCkb.IsChecked.Equals(true))
            {
                ProductRegistration.RegisterNow(wizardForm);
            }
        }

        public void Activate(WPFFirstrunWizardFrm wizard)
        {
            string location = "";
            // The exact type test ignores subclasses of the location page; if no such page exists,
            // the location stays empty and falls back to the saved setting below.
            var locationPage = wizard.Pages.FirstOrDefault(p => p.GetType() == typeof(FirstrunLocationPage)) as FirstrunLocationPage;
            if (locationPage != null)
            {
                location = locationPage.GetLocation();
            }
            if (string.IsNullOrEmpty(location))
            {
                location = Properties.Settings.Default.CurrentLocation;
            }

            // EMEA gets its own text; every other region, including one found from the saved
            // fallback, shares the other text.
            string loc = L10n.GetMarketRegionForLocation(location) == MarketRegion.EMEA ? FirstrunRegistrationPageLoc.RegistrationText_EMEA : FirstrunRegistrationPageLoc.RegistrationText_Other;

            whyRegisterLbl.Text = loc;

        }

        //Constructor
        public FirstrunRegistrationPage()
        {
            InitializeComponent();
        }
    }
}
