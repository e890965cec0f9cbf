using System.Windows;
using System.Windows.Controls;


namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Interaction logic for TSSelectToDownloadPage.xaml
    /// </summary>
    public partial class TSSelectToDownloadPage : Page
    {
        public TSSelectToDownloadPage()
        {
            // Loads the XAML; the page has no logic of its own here.
            InitializeComponent();
        }
    }
}
