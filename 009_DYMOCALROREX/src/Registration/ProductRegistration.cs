/*
 * Shows a registration reminder and sends the user to the product registration website, keeping
 * its state in Settings.Default. Run shows one cached, non-blocking RegistrationPrompt, whose
 * register choice reaches the private RegisterNow through regPrompt_OnRegisterNow; the public
 * RegisterNow is the direct entry.
 */
using System;
using System.Windows;
using DYMO.Common;
using DYMO.CALROREX.Firstrun;
using DYMO.CALROREX.Properties;

namespace DYMO.CALROREX.Registration
{
    internal class ProductRegistration
    {
        #region Private Fields/Variables

        private RegistrationPrompt regPromptDlg;

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false when registration is off or an exception occurs; true also when no prompt
        /// was due.
        /// </summary>
        public bool Run(Window owner)
        {
            if (!Settings.Default.RegistrationAllowed)
            {
                return false;
            }
            bool regCheckSuccess = true;

            try
            {
                if (!Settings.Default.IsUserRegistered && Settings.Default.RegistrationCheckCount < 5)
                {
                    // Example: last check 10:00 two days ago, now 10:01: the check time plus two
                    // days is already past, so the prompt shows.
                    if (DateTime.Compare(Settings.Default.LastRegisterCheckTime.AddDays(2d), DateTime.Now) < 0)
                    {
                        if (regPromptDlg == null)
                        {
                            LoadRegPrompt();
                        }
                        regPromptDlg.Owner = owner;
                        // Show does not wait for the user, so the time and count below update at
                        // once; after the fifth prompt the count check stops further prompts.
                        regPromptDlg.Show();
                        Settings.Default.LastRegisterCheckTime = DateTime.Now;
                        Settings.Default.RegistrationCheckCount++;
                    }
                }
            }
            catch
            {
                regCheckSuccess = false;
            }
            return regCheckSuccess;
        }

        void regPrompt_OnRegisterNow(object sender, EventArgs e)
        {
            RegisterNow(sender as RegistrationPrompt, false);
        }
        #endregion

        #region Private Methods

        private static void RegisterNow(Window owner, bool checkPreviousRegistration)
        {
            if (!Settings.Default.RegistrationAllowed)
            {
                return;
            }
            if (checkPreviousRegistration && Settings.Default.IsUserRegistered)
            {
                if (MessageBox.Show(owner, Resources.AlreadyRegisteredMsg, Resources.ProductRegistrationWindowTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;
            }

            // The registered flag is set only when the user confirms with OK.
            if (MessageBox.Show(owner, Resources.LaunchRegistrationWebsiteMsg, Resources.ProductRegistrationWindowTitle, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                UiUtils.ShowInBrowserUI(WebSiteIntegration.ProductRegistrationUrl);
                Settings.Default.IsUserRegistered = true;
            }
        }

        private void LoadRegPrompt()
        {
            this.regPromptDlg = new RegistrationPrompt();
            regPromptDlg.OnRegisterNow += new EventHandler(regPrompt_OnRegisterNow);
            regPromptDlg.Topmost = true;
        }


        /// <summary>
        /// Asks first whether to register again when the user is already marked registered.
        /// </summary>
        public static void RegisterNow(Window owner)
        {
            RegisterNow(owner, true);
        }
        #endregion
    }
}
