/*
 * Lets the user manage the clip art library and choose clip art for the device download. Add and
 * delete change the library through the model, then save it and reload it, so the list shows what
 * was stored. The two transfer buttons move selected items into and out of the model's download
 * list. Download runs the model's handler in a ProgressDialog, passes the window's Dispatcher as
 * the job argument, and empties the list only when the job completed.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using DYMO.ArtPortfolio.ViewModels;
using DYMO.CALROREX.LM500TS.Models;
using DYMO.CALROREX.Properties;
using Localization_Resources = DYMO.CALROREX.LM500TS.Resources.Localization_Resources;

namespace DYMO.CALROREX.LM500TS.Views
{
    /// <summary>
    /// Chooses clip art the user added to the library (adds or deletes files there) and downloads
    /// it to the 500TS of the current session.
    /// </summary>
    public partial class TSDownloadClipartForm : Window
    {
        private readonly TSDownloadClipartModel _model = new TSDownloadClipartModel();

        public TSDownloadClipartForm()
        {
            InitializeComponent();
            Title = Properties.Resources.TSDownloadClipartForm_Title;
            DataContext = _model;
        }

        private void AddFile_Click(object sender, RoutedEventArgs e)
        {
            var ofd = new OpenFileDialog { CheckFileExists = true, Filter = Strings.ImageFilesFilter };
            if (ofd.ShowDialog(this) != true)
                return;
            _model.AddClipArt(ofd.FileName);
            _model.SaveClipArt();
            _model.LoadClipArt();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied before the loop, so deleting an item doesn't change the
            // collection being enumerated.
            foreach (ClipartInfoViewModel clipart in ClipartList.SelectedItems.Cast<ClipartInfoViewModel>().ToList())
                _model.DeleteClipArt(clipart);
            _model.SaveClipArt();
            _model.LoadClipArt();
        }

        private void AddToDownload_Click(object sender, RoutedEventArgs e)
        {
            // Items already in the download list are skipped, so adding the same clip art twice
            // keeps a single entry.
            foreach (ClipartInfoViewModel clipart in ClipartList.SelectedItems.Cast<ClipartInfoViewModel>().Where(c => !_model.DownloadClipart.Contains(c)).ToList())
                _model.DownloadClipart.Add(clipart);
        }

        private void RemoveFromDownload_Click(object sender, RoutedEventArgs e)
        {
            foreach (ClipartInfoViewModel clipart in DownloadList.SelectedItems.Cast<ClipartInfoViewModel>().ToList())
                _model.DownloadClipart.Remove(clipart);
        }

        private void Download_Click(object sender, RoutedEventArgs e)
        {
            var progress = new ProgressDialog(Title, Title, Localization_Resources.TSDownloadLoc.DownloadComplete,
                Localization_Resources.TSDownloadLoc.DownloadCancelled, true, true, this);
            // Start blocks until the dialog closes. A cancelled or failed job keeps the download
            // list as it was, so the same download can be tried again.
            if (progress.Start(_model.DownloadClipartHandler, Dispatcher))
                _model.DownloadClipart.Clear();
        }
    }
}
