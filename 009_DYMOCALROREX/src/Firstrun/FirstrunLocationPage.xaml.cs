using System.Windows;
using System.Windows.Controls;

namespace DYMO.CALROREX.Firstrun
{
    /// <summary>
    /// Lets the user pick the location (country); CALROREXFirstrun fills the combo box. The
    /// registration and product-improvement pages read the choice through GetLocation.
    /// </summary>
    public partial class FirstrunLocationPage : UserControl, WPFFirstrunWizardFrm.IWizardPage
    {
        private string _bannerText = CALROREXFirsrunStrings.Location;

        public string BannerText
        {
            get { return _bannerText; }
            set { _bannerText = value; }
        }

        public UIElement PageControl
        {
            get { return this; }
        }

        /// <summary>
        /// Stores the chosen location; with nothing chosen the setting keeps its value.
        /// </summary>
        public void ProcessPageData(Window wizardForm)
        {
            string location = GetLocation();
            if (!string.IsNullOrEmpty(location))
                Properties.Settings.Default.CurrentLocation = location;
        }

        public void Activate(WPFFirstrunWizardFrm wizard)
        {
        }

        /// <summary>
        /// The ISO 3166 code of the selected location, or null when none is selected.
        /// </summary>
        public string GetLocation()
        {
            LocationInfo location = LocationComboBox.SelectedItem as LocationInfo;
            return location != null ? location.Iso3166Code : null;
        }

        public FirstrunLocationPage()
        {
            InitializeComponent();
        }
    }
}
