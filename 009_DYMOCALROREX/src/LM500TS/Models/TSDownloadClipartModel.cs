/*
 * Manages a user's clipart list and sends chosen items to the printer. A clipart view model loaded
 * from an XML file in the app settings folder holds the art items; Clipart shows only the
 * user-defined category, and DownloadClipart holds items picked for sending. Adding and deleting
 * go through that view model, and SaveClipArt writes its state back to the file. Sending runs as a
 * BackgroundWorker handler that marshals each device call to the UI dispatcher passed as its
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DYMO.ArtPortfolio.ViewModels;
using DYMO.CALROREX.LM500TS.Resources;
using Localization_Resources = DYMO.CALROREX.LM500TS.Resources.Localization_Resources;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.MVVM.Models;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.CALROREX.LM500TS.Models
{
    public class TSDownloadClipartModel : BaseModel
    {
        private ClipartViewModel _clipartViewModel;
        private ObservableCollection<ClipartInfoViewModel> _clipart;
        private ObservableCollection<ClipartInfoViewModel> _downloadClipart;

        public ObservableCollection<ClipartInfoViewModel> Clipart
        {
            get { return _clipart; }
            set {
                _clipart = value;
                OnPropertyChanged("Clipart");
            }
        }

        public ObservableCollection<ClipartInfoViewModel> DownloadClipart
        {
            get { return _downloadClipart; }
            set
            {
                _downloadClipart = value;
                OnPropertyChanged("DownloadClipart");
            }
        }

        private static string ClipartSettingsFile
		{
			get
			{
                // Creating the folder on each read lets the view model and the save stream open
                // the path without a missing-folder error; CreateDirectory does nothing if the
                // folder exists.
                string folderPath = App.AppSettingsFolder;

				Directory.CreateDirectory(folderPath);
				return Path.Combine(folderPath, "Clipart.xml");
			}
		}


        public DoWorkEventHandler DownloadClipartHandler
        {
            // Each read returns a new delegate for the same method, for the caller to attach to
            // its worker.
            get { return new DoWorkEventHandler(worker_DoWork); }
        }

        public bool DeviceCanDownload
        {
            get { return ModelMediator.Instance.DeviceCanDownload; }
        }

        public TSDownloadClipartModel()
        {
            _clipartViewModel = new ClipartViewModel(ClipartSettingsFile);

            DownloadClipart = new ObservableCollection<ClipartInfoViewModel>();
            Clipart = new ObservableCollection<ClipartInfoViewModel>();

            LoadClipArt();
        }


        public ClipartInfoViewModel AddClipArt(string filename)
        {
           return _clipartViewModel.Add(filename);
        }


        public void DeleteClipArt(ClipartInfoViewModel vm)
        {
            // The item is taken out of both the backing list and the pending download list before
            // the view model's Delete is called.
            _clipartViewModel.Arts.Remove(vm);
            DownloadClipart.Remove(vm);
            _clipartViewModel.Delete(vm);
           
        }

        public void SaveClipArt()
        {

            using (FileStream file = new FileStream(ClipartSettingsFile, FileMode.Create, FileAccess.Write))
            {
                _clipartViewModel.ClipartManager.Save(file);
            }
        }

        public void LoadClipArt()
        {
            Clipart.Clear();
            // Only items whose category id is the literal UserDefined are shown; the collection is
            // cleared first so repeated calls never duplicate entries.
            IEnumerable<ClipartInfoViewModel> list = _clipartViewModel.Arts.Where(a => a.Category.Category.CategoryId == "UserDefined");
            foreach (ClipartInfoViewModel cl in list)
            {
                Clipart.Add(cl);
            }
        }


        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument must be the UI dispatcher, since each device call and message box runs
            // on it through Invoke, which blocks until that call finishes.
            Dispatcher  uiDispatcher = e.Argument as Dispatcher;
            BackgroundWorker worker = sender as BackgroundWorker;
            int downloadedCount = 0;
            double progressPercentage;
            foreach (var clip in DownloadClipart)
            {
                uiDispatcher.Invoke(() =>
                {
                    try
                    {
                        ModelMediator.Instance.DownloadClipart(clip.FileName);
                    }
                    catch
                    {

                        MessageBox.Show(Localization_Resources.TSFileManagerLoc.PrinterDisconnectedError,
                                Localization_Resources.TSFileManagerLoc.PrinterDisconnectedErrorMessageTitle,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        // Setting Cancel here marks the result as cancelled; the loop itself stops
                        // only on a cancellation request checked below.
                        e.Cancel = true;
                    }
                });

                downloadedCount++;
                // Progress is the share of items handled so far, for example 2 of 5 gives 40
                // percent.
                progressPercentage = ((double)downloadedCount / (double)DownloadClipart.Count) * 100;
                worker.ReportProgress(Convert.ToInt32(progressPercentage));

                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
            }
        }
    }
}
