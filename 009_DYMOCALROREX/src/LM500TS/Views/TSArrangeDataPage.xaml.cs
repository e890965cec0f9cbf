/*
 * Forwards the page's events to commands of the view model taken from the XAML-set DataContext.
 * Loading passes the page itself, focus on any MapEditBox passes that box, and a grid selection
 * passes the selected row.
 */
using System.Windows.Controls;
using DYMO.CALROREX.LM500TS.ViewModels;
using DYMO.CALROREX.MappingControls;

namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Wizard page that maps the data file's fields into the label text and the labels' file names.
    /// </summary>
    public partial class TSArrangeDataPage : Page
    {
        private readonly TSArrangeDataPageViewModel _viewModel;

        public TSArrangeDataPage()
        {
            InitializeComponent();
            _viewModel = (TSArrangeDataPageViewModel)DataContext;
            Loaded += (s, e) => _viewModel.LoadedCommand.Execute(this);
            // The handler sits on the page so focus on a MapEditBox anywhere below it is seen.
            // Focus on any other element is ignored.
            AddHandler(GotFocusEvent, new System.Windows.RoutedEventHandler((s, e) =>
            {
                if (e.OriginalSource is MapEditBox)
                    _viewModel.MapEditBoxFocusedCommand.Execute(e.OriginalSource);
            }));
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _viewModel.DataRowCommand.Execute(((DataGrid)sender).SelectedItem);
        }
    }
}
