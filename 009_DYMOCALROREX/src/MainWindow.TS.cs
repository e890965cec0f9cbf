using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DYMO.ArtPortfolio.ViewModels;
using DYMO.CALROREX.LM500TS;
using DYMO.CALROREX.LM500TS.Models;
using DYMO.CALROREX.LM500TS.ViewModels;
using DYMO.CALROREX.LM500TS.Views;
using DYMO.CALROREX.Properties;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.Localization;
using DYMO.WPFCommon.MVVM.Models;
using Localization_Resources = DYMO.CALROREX.LM500TS.Resources.Localization_Resources;

namespace DYMO.CALROREX
{
    /// <summary>
    /// The LabelManager 500TS menu: the wizard that makes labels from a data file (new, or from a
    /// saved data source), the device's file manager and the clip-art download.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Reloads the clip-art panel after the 500TS clip-art dialog changed the library.
        /// </summary>
        public static Action ReloadClipArt;

        /// <summary>
        /// Orders clip art by category name, then as the library lists it.
        /// </summary>
        public class ClipartComparer : IComparer
        {
            private readonly ObservableCollection<ClipartInfoViewModel> _arts;

            public ClipartComparer(ObservableCollection<ClipartInfoViewModel> arts)
            {
                _arts = arts;
            }

            public int Compare(object x, object y)
            {
                var a = (ClipartInfoViewModel)x;
                var b = (ClipartInfoViewModel)y;
                int result = string.Compare(a.Category.Name, b.Category.Name, StringComparison.CurrentCulture);
                return result != 0 ? result : _arts.IndexOf(a).CompareTo(_arts.IndexOf(b));
            }
        }

        /// <summary>
        /// Starts a 500TS session on the current printer (or the first 500TS); false, after telling
        /// so, when there is none.
        /// </summary>
        private bool StartTSSession()
        {
            CalrorexPrinter printer = _printers.CurrentPrinter as LM500TSCalrorexPrinter ?? _printers.OfType<LM500TSCalrorexPrinter>().FirstOrDefault();
            ModelMediator.Instance.Refresh();
            if (printer == null)
            {
                MessageBox.Show(this, Localization_Resources.TSFileManagerLoc.PrinterDisconnectedError,
                    Localization_Resources.TSFileManagerLoc.PrinterDisconnectedErrorMessageTitle, MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
            ModelMediator.Instance.Printer = printer;
            return true;
        }

        private void ShowTSWizard()
        {
            var pages = new Page[] { new TSGettingStartedPage(), new TSSelectDataFilePage(), new TSModifyLabelPage(), new TSSelectToDownloadPage(), new TSDownloadPage() }
                .Where(p => !(p is TSGettingStartedPage) || !TSGettingStartedPageModel.DontShowThisPage).ToList();
            var wizard = DYMO.WPFCommon.Forms.WizardForm.FactoryCreate(new LocText("TSWizardForm_Title") { ResourceManager = Properties.Resources.ResourceManager }, new WizardFormModel(pages));
            foreach (BaseViewModel viewModel in pages.Select(p => p.DataContext).OfType<BaseViewModel>())
                viewModel.ParentWindow = wizard;
            wizard.Owner = this;
            wizard.ShowDialog();
            ModelMediator.Instance.ReleaseNeptuneDevice();
        }

        private void TSImport_NewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (StartTSSession())
                ShowTSWizard();
        }

        /// <summary>
        /// Lists the data sources saved by the wizard at the top of the Import menu, each with its
        /// delete item.
        /// </summary>
        private void TSImport_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            foreach (MenuItem old in TSImportMenu.Items.OfType<MenuItem>().Where(i => i.DataContext is DymoOleDataSource).ToList())
                TSImportMenu.Items.Remove(old);
            int index = 0;
            foreach (DymoOleDataSource dataSource in TSWizardDataSources.LoadFile().DataSources)
            {
                var item = new MenuItem { Header = dataSource.Name, DataContext = dataSource };
                item.Click += TSImportItem_Click;
                var delete = new MenuItem { Header = MainWindowLoc.DeleteMenuItem_Header };
                delete.Click += TSImportDeleteItem_Click;
                item.Items.Add(delete);
                TSImportMenu.Items.Insert(index++, item);
            }
        }

        private void TSImportItem_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource != sender || !StartTSSession())
                return;
            ModelMediator.Instance.DymoDataSource = (DymoOleDataSource)((MenuItem)sender).DataContext;
            ShowTSWizard();
        }

        private void TSImportDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            var dataSource = ((FrameworkElement)sender).DataContext as DymoOleDataSource;
            if (dataSource == null)
                return;
            TSWizardDataSources sources = TSWizardDataSources.LoadFile();
            sources.DataSources.RemoveAll(ds => ds.Name == dataSource.Name);
            sources.SaveToDisk();
            e.Handled = true;
        }

        private void TSManageFiles_Click(object sender, RoutedEventArgs e)
        {
            if (!StartTSSession())
                return;
            using (var viewModel = new TsFolderViewModel())
            {
                var dialog = new TsFileManagerDialog { Owner = this };
                dialog.LayoutRoot.DataContext = viewModel;
                dialog.ShowDialog();
            }
            ModelMediator.Instance.ReleaseNeptuneDevice();
        }

        private void TSDownloadClipArt_Click(object sender, RoutedEventArgs e)
        {
            if (!StartTSSession())
                return;
            new TSDownloadClipartForm { Owner = this }.ShowDialog();
            ModelMediator.Instance.ReleaseNeptuneDevice();
        }
    }
}
