/*
 * A popup built from its XAML markup, whose close button hides it by setting IsOpen to false
 * rather than removing the popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Interaction logic for ManagerDialog.xaml
    /// </summary>
    public partial class ManagerDialog : Popup
    {
        public ManagerDialog()
        {
            InitializeComponent();
        }

        private void PART_CLOSE_Click(object sender, RoutedEventArgs e)
        {
            this.IsOpen = false;
        }
    }
}
