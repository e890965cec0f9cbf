/*
 * A page whose code-behind only builds the content declared in its XAML markup, nothing more.
 */
using System.Windows;
using System.Windows.Controls;

namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Interaction logic for TSSelectDataFilePage.xaml
    /// </summary>

    public partial class TSSelectDataFilePage : Page
    {
        public TSSelectDataFilePage()
        {
            InitializeComponent();
        }

    }
}
