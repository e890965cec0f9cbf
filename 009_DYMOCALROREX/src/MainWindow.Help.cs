/*
 * Fills the Help menu's user guides when the window content is rendered, hides the web links and
 * update item the settings do not allow, and starts a background check for news and a newer
 * version. The check runs on a thread-pool thread and hands its results back to the UI thread
 * through the Dispatcher, which shows the news or update image. The news found is kept in
 * _newsInfo, which the news image's tooltip and click handlers read. Both the update image and the
 * Check for Update menu item lead to the same yes/no prompt that opens the update folder.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DYMO.CALROREX.Properties;

namespace DYMO.CALROREX
{
    /// <summary>
    /// The main window's Help menu, web links (DYMO Online, labels store, DYMO Stamps, technical
    /// support), user guides, and the news and software update notices checked once the window
    /// is shown.
    /// </summary>
    public partial class MainWindow
    {
        private UserGuidesCollection _userGuides;
        /// <summary>
        /// Stays null until the background check finds news whose title differs from the last one
        /// read, so the news handlers test it before use.
        /// </summary>
        private CalrorexNewsInfo _newsInfo;

        /// <summary>
        /// The guides listed in the Help > User Guides menu.
        /// </summary>
        public UserGuidesCollection UserGuides
        {
            get { return _userGuides; }
            set
            {
                _userGuides = value;
                // Binding the menu to the collection lets each generated item carry a UserGuide as
                // its DataContext, which HelpUserGuideMenuItem_Click relies on.
                HelpUserGuidesMenu.ItemsSource = value;
            }
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            UserGuides = new UserGuidesCollection(new Runtime.Printers());
            // The web links the settings do not allow are hidden.
            Settings settings = Settings.Default;
            HelpBuyLabelsMenuItem.Visibility = BuyLabelsButton.Visibility = settings.BuyLabelsAllowed ? Visibility.Visible : Visibility.Collapsed;
            LaunchDymoStampsMI.Visibility = DymoStampsButton.Visibility = settings.DymoStampsAllowed ? Visibility.Visible : Visibility.Collapsed;
            HelpTechnicalSupportMenuItem.Visibility = settings.OnlineTechSupportAllowed ? Visibility.Visible : Visibility.Collapsed;
            CheckForUpdateMenuItem.Visibility = settings.EnableSoftwareUpdate ? Visibility.Visible : Visibility.Collapsed;
            // Both notice images start hidden; only the background check's callback can make them
            // visible again.
            RssNewsAvalilableImage.Visibility = Visibility.Collapsed;
            SoftwareUpdateAvalilableImage.Visibility = Visibility.Collapsed;
            // Called last, after all visibility settings, so the callback's Visible cannot be
            // overwritten by the Collapsed set above.
            CheckNewsAndSoftwareUpdate();
        }

        /// <summary>
        /// Looks for news (unless news is not allowed) and for a newer version (when software
        /// update is enabled) off the UI thread; shows the notice images for what it finds. News
        /// whose title is the last one read is not shown again.
        /// </summary>
        private void CheckNewsAndSoftwareUpdate()
        {
            // Settings and version are read here on the UI thread, so the worker delegate works
            // only with the captured locals.
            Settings settings = Settings.Default;
            bool checkNews = settings.RssNewsAllowed && settings.OnlineNewsAllowed;
            // The automatic update check is skipped when automatic web connections are disabled;
            // the menu item at CheckForUpdateMenuItem_Click still checks on demand.
            bool checkUpdate = settings.EnableSoftwareUpdate && !settings.DisableAutomaticWebConnections;
            string feedUrl = WebSiteIntegration.RssNewsFeedUrl;
            string updateFolderUrl = settings.SoftwareUpdateFolderUrl;
            Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

            // The feed and update checks do web requests, so they run off the UI thread to keep
            // the window responsive.
            ThreadPool.QueueUserWorkItem(delegate
            {
                CalrorexNewsInfo news = checkNews ? new CalrorexNews().Check(feedUrl) : null;
                bool updateAvailable = checkUpdate && SoftwareUpdate.IsNewVersionAvailable(updateFolderUrl, currentVersion);
                // The images belong to the UI thread, so their visibility is changed only inside
                // this Dispatcher callback.
                Dispatcher.BeginInvoke(new Action(delegate
                {
                    // Example: if LastNewsTitle already equals the fetched NewsTitle, _newsInfo is
                    // left as it was and the image stays hidden.
                    if (news != null && news.NewsTitle != settings.LastNewsTitle)
                    {
                        _newsInfo = news;
                        RssNewsAvalilableImage.Visibility = Visibility.Visible;
                    }
                    if (updateAvailable)
                        SoftwareUpdateAvalilableImage.Visibility = Visibility.Visible;
                }));
            });
        }

        private static void ShowNotice(FrameworkElement element, string text)
        {
            // A new tooltip is built on each call and opened at once with IsOpen, so the notice
            // appears without the usual hover delay.
            element.ToolTip = new ToolTip { Content = text, PlacementTarget = element, IsOpen = true };
        }

        private static void HideNotice(FrameworkElement element)
        {
            // Closes only a ToolTip object set by ShowNotice; when the element has none, nothing
            // happens.
            ToolTip toolTip = element.ToolTip as ToolTip;
            if (toolTip != null)
                toolTip.IsOpen = false;
        }

        #region News

        private void RssNewsAvalilableImage_MouseEnter(object sender, MouseEventArgs e)
        {
            // With no news kept, no tooltip is built, so MouseLeave then finds nothing to close.
            if (_newsInfo != null)
                ShowNotice(RssNewsAvalilableImage, MainWindowLoc.RssNewsAvalilable_Header + "\n" + _newsInfo.NewsTitle + "\n" + MainWindowLoc.RssNewsAvalilable_Footer);
        }

        private void RssNewsAvalilableImage_MouseLeave(object sender, MouseEventArgs e)
        {
            HideNotice(RssNewsAvalilableImage);
        }

        /// <summary>
        /// Opens the news and remembers it as read.
        /// </summary>
        private void RssNewsAvalilableImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_newsInfo == null)
                return;
            HideNotice(RssNewsAvalilableImage);
            UiUtils.ShowInBrowserUI(_newsInfo.NewsUrl);
            // Storing the title makes the next check skip this same news, and the image is hidden
            // for the rest of the session.
            Settings.Default.LastNewsTitle = _newsInfo.NewsTitle;
            RssNewsAvalilableImage.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Software update

        private void SoftwareUpdateAvalilableImage_MouseEnter(object sender, MouseEventArgs e)
        {
            ShowNotice(SoftwareUpdateAvalilableImage, MainWindowLoc.SoftwareUpdateAvalilable_Text);
        }

        private void SoftwareUpdateAvalilableImage_MouseLeave(object sender, MouseEventArgs e)
        {
            HideNotice(SoftwareUpdateAvalilableImage);
        }

        private void SoftwareUpdateAvalilableImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideNotice(SoftwareUpdateAvalilableImage);
            OfferSoftwareUpdate();
        }

        private void CheckForUpdateMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the automatic check, this runs on the UI thread and waits for the result
            // before showing either message.
            if (SoftwareUpdate.IsNewVersionAvailable(Settings.Default.SoftwareUpdateFolderUrl, Assembly.GetExecutingAssembly().GetName().Version))
                OfferSoftwareUpdate();
            else
                MessageBox.Show(this, Strings.SoftwareUpdate_NoNewVersionAvailable, Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Asks whether to update; yes opens the update folder, where the installation kit is.
        /// </summary>
        private void OfferSoftwareUpdate()
        {
            if (MessageBox.Show(this, Strings.SoftwareUpdate_NewVersionAvailable, Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                UiUtils.ShowInBrowserUI(Settings.Default.SoftwareUpdateFolderUrl);
        }

        #endregion

        #region Help and web links

        private void HelpContentCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CalrorexHelp.Show();
        }

        private void HelpIndexCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CalrorexHelp.ShowIndex();
        }

        /// <summary>
        /// A click on a guide of the User Guides menu reaches the menu's handler; the guide is the
        /// clicked item's data.
        /// </summary>
        private void HelpUserGuideMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The handler sits on the parent menu, so the clicked guide item is found through
            // OriginalSource; any other source yields null and is ignored.
            MenuItem menuItem = e.OriginalSource as MenuItem;
            UserGuide userGuide = menuItem != null ? menuItem.DataContext as UserGuide : null;
            if (userGuide != null)
                OpenUserGuide(userGuide.FileName, userGuide.HasUSSpecificVersion);
        }

        private void DymoOnlineCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            UiUtils.ShowInBrowserUI(Settings.Default.DYMOOnlineRootUrl);
        }

        private void BuyLabelsButton_Click(object sender, RoutedEventArgs e)
        {
            UiUtils.ShowInBrowserUI(WebSiteIntegration.BuyLabelsUrl);
        }

        private void TechnicalSupport_Click(object sender, RoutedEventArgs e)
        {
            UiUtils.ShowInBrowserUI(WebSiteIntegration.TechnicalSupportUrl);
        }

        private void DymoStampsButton_Click(object sender, RoutedEventArgs e)
        {
            LaunchDymoStamps();
        }

        private void LaunchDymoStampsMI_Click(object sender, RoutedEventArgs e)
        {
            LaunchDymoStamps();
        }

        private void LaunchDymoStamps()
        {
            try
            {
                // Starting a process from the URL hands it to the system's default handler; any
                // failure is caught below.
                Process.Start(WebSiteIntegration.DymoStampsUrl);
            }
            catch (Exception ex)
            {
                // The failure is traced with its message and the user only sees a localized
                // warning, so the window keeps running.
                Trace.TraceWarning("MainWindow.LaunchDymoStamps: {0}", ex.Message);
                MessageBox.Show(this, Strings.MainWindow_UnableToStartDymoStamps, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        #endregion
    }
}
