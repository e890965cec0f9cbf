using System.ComponentModel;
using System.Windows;

namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Runs a job on a background worker while showing its progress; tells at the end whether it
    /// completed or was cancelled.
    /// </summary>
    public partial class ProgressDialog : Window
    {
        private readonly string _completeText;
        private readonly string _cancelledText;
        private readonly bool _showResult;
        private readonly BackgroundWorker _worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        private bool _completed;

        public ProgressDialog(string title, string labelText, string completeText, string cancelledText, bool showResult, bool canCancel, Window owner)
        {
            InitializeComponent();
            Title = title;
            LabelText.Text = labelText;
            _completeText = completeText;
            _cancelledText = cancelledText;
            _showResult = showResult;
            CancelButton.Visibility = canCancel ? Visibility.Visible : Visibility.Collapsed;
            Owner = owner;
            _worker.ProgressChanged += (s, e) => Progress.Value = e.ProgressPercentage;
            _worker.RunWorkerCompleted += (s, e) =>
            {
                _completed = !e.Cancelled && e.Error == null;
                if (_showResult)
                    MessageBox.Show(this, _completed ? _completeText : _cancelledText, Title);
                Close();
            };
        }

        /// <summary>
        /// Runs the job with the given argument; returns true when it completed.
        /// </summary>
        public bool Start(DoWorkEventHandler job, object argument = null)
        {
            _worker.DoWork += job;
            _worker.RunWorkerAsync(argument);
            ShowDialog();
            return _completed;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _worker.CancelAsync();
        }
    }
}
