/*
 * A page whose code-behind only builds the content declared in its XAML markup, with no handlers
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;


namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Interaction logic for TSGettingStartedPage.xaml
    /// </summary>
    public partial class TSGettingStartedPage : Page
    {
        public TSGettingStartedPage()
        {
            InitializeComponent();
        }
    }
}
