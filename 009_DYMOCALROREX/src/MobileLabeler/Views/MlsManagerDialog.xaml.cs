using System.Windows;
using System.Windows.Controls.Primitives;

namespace DYMO.CALROREX.MobileLabeler.Views
{
    /// <summary>
    /// Options pop-up of the MobileLabeler entry (MlsCalrorexPrinter.GetOptionsPopup); its
    /// DataContext is the printer.
    /// </summary>
    public partial class MlsManagerDialog : Popup
    {
        public MlsManagerDialog()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.IsOpen = false;
        }
    }
}
