/*
 * A page that passes its load and unload events on to commands of the view model set in its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using DYMO.CALROREX.LM500TS.ViewModels;


namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Interaction logic for TSSelectToDownloadPage.xaml
    /// </summary>
    public partial class TSSelectToDownloadPage : Page
    {
        public TSSelectToDownloadPage()
        {
            InitializeComponent();
            // Read once here, so a later DataContext change does not change which view model gets
            // the commands.
            var viewModel = (TSSelectToDownloadViewModel)DataContext;
            // The grid control goes along as the command parameter.
            Loaded += (s, e) => viewModel.LoadedCommand.Execute(RowsGrid);
            Unloaded += (s, e) => viewModel.UnloadedCommand.Execute(null);
        }
    }
}
