using System.Windows;
using System.Windows.Controls.Primitives;

namespace DYMO.CALROREX.LabelWriter.Views
{
    /// <summary>
    /// Options pop-up of the LabelWriter entry (LwrCalrorexPrinter.GetOptionsPopup); its
    /// DataContext is the printer.
    /// </summary>
    public partial class LwrManagerDialog : Popup
    {
        public LwrManagerDialog()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.IsOpen = false;
        }
    }
}
