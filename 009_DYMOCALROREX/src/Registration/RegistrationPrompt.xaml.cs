/*
 * Reminder window that remembers which button closed it and, once closed, raises OnRegisterNow or
 * OnRegisterLater, so handlers run after the window is gone. Window_Loaded fills in the text for
 * the current market region.
 */
using System;
using System.Windows;

using DYMO.Common;
using DYMO.CALROREX.Firstrun;
using DYMO.CALROREX.Properties;

namespace DYMO.CALROREX.Registration
{
    /// <summary>
    /// Interaction logic for RegistrationPrompt.xaml
    /// </summary>
    public partial class RegistrationPrompt
    {
        #region Private Fields/Variables


        /// <summary>
        /// Set only by the register-now button; closing any other way, such as from the title bar,
        /// leaves it false and counts as later.
        /// </summary>
        bool _isRegisterNowClicked = false;

        #endregion

        public RegistrationPrompt()
        {
            InitializeComponent();
        }

        private void regNowBtn_Click(object sender, RoutedEventArgs e)
        {
            _isRegisterNowClicked = true;
            // Close triggers Window_Closed, which reads the flag set just above.
            Close();
        }

        private void regLaterBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            if (_isRegisterNowClicked)
            {
                if (OnRegisterNow != null)
                {
                    OnRegisterNow(sender, e);
                }
            }
            else
            {
                if (OnRegisterLater != null)
                {
                    OnRegisterLater(sender, e);
                }
            }
        }

        public event EventHandler OnRegisterNow;
        public event EventHandler OnRegisterLater;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // EMEA gets its own text; every other region shares one.
            string registrationText = (L10n.MarketRegion == MarketRegion.EMEA)
                                          ? FirstrunRegistrationPageLoc.RegistrationText_EMEA
                                          : FirstrunRegistrationPageLoc.RegistrationText_Other;
            RegistrationText.Text = registrationText;
        }
    }
}
