/*
 * Welcome page of the first-run wizard; it collects no data, and its constructor switches the
 * document font for Simplified Chinese.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Media;

namespace DYMO.CALROREX.Firstrun
{
    public partial class FirstrunWelcomePage : UserControl, WPFFirstrunWizardFrm.IWizardPage
    {
        private string _bannerText = CALROREXFirsrunStrings.Welcome;

        public string BannerText
        {
            get { return _bannerText; }
            set { _bannerText = value; }
        }

        /// <summary>
        /// Return the the user control that contains the contols.
        /// </summary>
        public UIElement PageControl
        {
            get { return this; }
        }
        /// <summary>
        /// There is nothing to save or prepare, so both wizard callbacks are empty.
        /// </summary>
        public void ProcessPageData(Window wizardForm)
        {
        }
        public void Activate(WPFFirstrunWizardFrm wizard)
        {

        }

        //Constructor
        public FirstrunWelcomePage()
        {
            InitializeComponent();
            //
            // get the culture info for the current thread
            //
            var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            // The name is compared as an exact string, so only a UI culture named exactly zh-Hans
            // gets the SimSun font; any other culture keeps the document's default font.
            if (culture.Name  == "zh-Hans") // simplified chinese
            {
                flowDoc.FontFamily = new FontFamily("SimSun");
            }
        }
    }
}
