using System.Windows.Controls;
using DYMO.CALROREX.LM500TS.ViewModels;

namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Last wizard page: the device folder the labels go to, its free space and the download.
    /// </summary>
    public partial class TSDownloadPage : Page
    {
        public TSDownloadPage()
        {
            InitializeComponent();
            var viewModel = (TSDownloadPageViewModel)DataContext;
            Loaded += (s, e) => viewModel.LoadedCommand.Execute(null);
        }
    }
}
