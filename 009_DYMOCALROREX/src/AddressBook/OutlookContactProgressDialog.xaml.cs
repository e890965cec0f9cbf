/*
 * A WPF progress window that shows a text message and an optional percentage bar. The Cancel
 * button only records a request, which the caller reads through IsCanceled; the dialog does not
 * stop any work itself.
 */
using DYMO.Common;
using System.Windows;
using System.Windows.Controls;
using DYMO.CALROREX.Properties;

namespace DYMO.CALROREX.AddressBook
{
    /// <summary>
    /// Interaction logic for OutlookContactProgressDialog.xaml
    /// </summary>
    public partial class OutlookContactProgressDialog : Window
    {
        /// <summary>
        /// Set only by the Cancel button and never reset for this instance.
        /// </summary>
        bool _isCanceled;

        public OutlookContactProgressDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UiUtils.SetWindowIcons(this, false, false, false, false);
        }

        public bool IsCanceled
        {
            get { return _isCanceled; }
        }

        public void ReportProgress(string progressDescription)
        {
            this.ReportProgressText.Text = progressDescription;
        }

        public void ReportProgress(int progressPercent, string progressDescription)
        {
            this.ReportProgressBar.Value = progressPercent;
            this.ReportProgressText.Text = progressDescription;

            // Cancel becomes usable at the first percentage report. A later percentage report
            // enables it again after a click, while IsCanceled stays true.
            if (!this.CancelButton.IsEnabled)
                this.CancelButton.IsEnabled = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;

            if (b != null)
                b.IsEnabled = false;

            _isCanceled = true;
        }
    }
}
