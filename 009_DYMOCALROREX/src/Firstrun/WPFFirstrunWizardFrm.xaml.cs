/*
 * Pages are collected in a list before the window loads, and the first one is shown on Loaded.
 * ShowPage is the single place that moves between pages: it sets the current index, activates the
 * page, and updates the banner, host, Back button and Next caption. Next on the last page ends the
 * wizard.
 */
using System.Collections.Generic;
using System.Windows;

namespace DYMO.CALROREX.Firstrun
{
    /// <summary>
    /// The first run wizard: shows its pages in the order they were added with Back, Next/Finish
    /// and Cancel. Finish processes every page's data in order and closes with true; Cancel
    /// processes nothing.
    /// </summary>
    public partial class WPFFirstrunWizardFrm : Window
    {
        /// <summary>
        /// A page of the first run wizard.
        /// </summary>
        public interface IWizardPage
        {
            string BannerText { get; set; }
            UIElement PageControl { get; }
            void ProcessPageData(Window wizardForm);
            void Activate(WPFFirstrunWizardFrm wizard);
        }

        private readonly List<IWizardPage> _pages = new List<IWizardPage>();
        /// <summary>
        /// -1 means no page is shown yet; RemoveAllWizardPages resets the index to this value.
        /// </summary>
        private int _currentPageIndex = -1;

        public WPFFirstrunWizardFrm()
        {
            InitializeComponent();
        }

        public IEnumerable<IWizardPage> Pages
        {
            get { return _pages; }
        }

        public void AddWizardPage(IWizardPage page)
        {
            _pages.Add(page);
        }

        public void RemoveAllWizardPages()
        {
            _pages.Clear();
            _currentPageIndex = -1;
        }

        private void ShowPage(int index)
        {
            _currentPageIndex = index;
            IWizardPage page = _pages[index];
            // Activate runs before BannerText is read, so a page can set its banner text while it
            // is being activated.
            page.Activate(this);
            bannerLbl.Text = page.BannerText;
            pageHost.Content = page.PageControl;
            backBtn.IsEnabled = index > 0;
            // With three pages, index 2 shows Finish and indexes 0 and 1 show Next.
            nextBtn.Content = index == _pages.Count - 1 ? CALROREXFirsrunStrings.Finish : CALROREXFirsrunStrings.Next;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_pages.Count > 0)
                ShowPage(0);
        }

        private void backBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_currentPageIndex > 0)
                ShowPage(_currentPageIndex - 1);
        }

        private void nextBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no pages the index stays -1, this test fails, and Next processes nothing and
            // closes with true.
            if (_currentPageIndex < _pages.Count - 1)
            {
                ShowPage(_currentPageIndex + 1);
                return;
            }

            // Every added page is processed, including pages the user never opened.
            foreach (IWizardPage page in _pages)
                page.ProcessPageData(this);
            DialogResult = true;
        }
    }
}
