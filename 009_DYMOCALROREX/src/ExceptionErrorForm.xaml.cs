/*
 * Shows an exception in a modal dialog. Show fills in the title, the exception message and a trace
 * text from ExceptionUtils, then blocks until the window closes. The details toggle button shows
 * or hides the trace box and grows or shrinks the window by the box's height.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for ExceptionErrorForm.xaml
    /// </summary>
    public partial class ExceptionErrorForm : Window
    {
        #region Private members

        /// <summary>
        /// Height added when details are shown. It starts at 200 and is replaced by the box's
        /// actual height each time details are hidden, so the next show restores the last size.
        /// </summary>
        private double _detailsHeight = 200;

        #endregion

        #region Constructor
        
        public ExceptionErrorForm()
        {
            InitializeComponent();
        }

        #endregion
        
        #region Event handlers
        
        private void DetailsButton_Click(object sender, RoutedEventArgs e)
        {
            if (DetailsButton.IsChecked.Value == true)
            {
                DetailsTextBox.Visibility = Visibility.Visible;
                Height = Height + _detailsHeight;
            }
            else
            {
                // Measured before hiding so the window shrinks by the real height. The window
                // stays at least 100 high; for example, a 250-high window with a 200-high box
                // becomes 100, not 50.
                _detailsHeight = DetailsTextBox.ActualHeight;
                DetailsTextBox.Visibility = Visibility.Hidden;
                Height = Height - _detailsHeight;
                if (Height < 100)
                    Height = 100;
            }
        }
        
        #endregion

        #region Public methods

        public static void Show(Window owner, string caption, System.Exception e)
        {
            ExceptionErrorForm infoForm = new ExceptionErrorForm();
            infoForm.Title = caption;
            infoForm.Owner = owner;
            infoForm.ErrorMessage.Text = e.Message;
            infoForm.DetailsTextBox.Text = ExceptionUtils.GetExceptionTraceInfo(e);
            infoForm.ShowDialog();
        }
        #endregion

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
