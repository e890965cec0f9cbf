/*
 * Runs a two-page wizard whose pages share one PrinterData, so what the selection page writes into
 * it when it finishes is available to the installation page. Only the current page sits in
 * pageContainer, and a switch finishes and detaches the old page before it attaches and starts the
 * next one. Page property changes make WPF re-query commands, so the Next/Finish button's state
 * follows the current page.
 */
namespace DrameMex
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        private WizardPageBase _currentPage;
        private List<WizardPageBase> _pages;

        public event PropertyChangedEventHandler PropertyChanged;
        public WizardPageBase CurrentPage
        {
            get
            {
                return _currentPage;
            }
            protected set
            {
                _currentPage = value;
                this.NotifyPropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// It starts with null service and resolve data and is filled in by
        /// PrinterSelectPage.Finish.
        /// </summary>
        private PrinterData _printerData = new PrinterData(null, null);

        public MainWindow()
        {
            Settings.SelectLanguage();

            _pages = new List<WizardPageBase>() { new PrinterSelectPage(_printerData), new InstallationPage(_printerData) };
            CurrentPage = _pages[0];

            this.InitializeComponent();

            SetPage(CurrentPage);
        }

        /// <summary>
        /// Closing is refused while the current page reports CanGoBack as false, so OnClosed and
        /// its UnsetPage run only once closing is allowed.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!CurrentPage.CanGoBack)
                e.Cancel = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            UnsetPage(CurrentPage);
            base.OnClosed(e);
        }

        private void NextPage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled when the page can advance, or on the last page when it can go
            // back; the second case lets the last page's Finish button close the window through
            // NextPage_Executed.
            e.CanExecute = this.CurrentPage.CanAdvance || (this.CurrentPage == _pages[_pages.Count - 1] && this.CurrentPage.CanGoBack);
        }

        private void NextPage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Past the last index the wizard closes instead of switching; with two pages, 1 + 1 =
            // 2 equals Count and triggers Close.
            var nextIndex = _pages.IndexOf(this.CurrentPage) + 1;
            if (nextIndex < _pages.Count)
                SwitchToPage(nextIndex);
            else
                this.Close();
        }

        private void SwitchToPage(int pageIndex)
        {
            // The old page is finished before the new one starts, so printer discovery stops and
            // the selection is stored in the shared PrinterData before the next page runs.
            UnsetPage(CurrentPage);
            this.CurrentPage = _pages[pageIndex];
            SetPage(CurrentPage);

            // this is the last page?
            this.nextButton.Content = pageIndex == _pages.Count - 1 ? MainWindowLoc.Footer_Finish : MainWindowLoc.Footer_Next;
        }

        private void SetPage(WizardPageBase page)
        {
            page.PropertyChanged += Page_PropertyChanged;
            this.pageContainer.Children.Add(page);
            page.Start();
        }


        private void UnsetPage(WizardPageBase page)
        {
            page.PropertyChanged -= Page_PropertyChanged;
            page.Finish();
            this.pageContainer.Children.Remove(page);
        }

        private void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }

        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
