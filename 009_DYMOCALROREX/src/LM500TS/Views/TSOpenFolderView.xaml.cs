/*
 * A window whose code-behind only builds the content declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Interaction logic for TSOpenFolderView.xaml
    /// </summary>
    public partial class TSOpenFolderView : Window
    {
        public TSOpenFolderView()
        {
            InitializeComponent();
        }

    }
}
