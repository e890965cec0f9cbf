/*
 * Drives the download step of a wizard: it sets up a destination folder on the connected device,
 * shows free space and the expected download size, and runs the download in a progress dialog when
 * the wizard completes. All device and folder state lives in the TSDownloadPageModel created in
 * the constructor, and this class mirrors that state into bindable properties and raises their
 * change notices. LoadedCommand has to run first, because it fills the folder, the free space and
 * Value. ChangeFolderCommand and ManageFilesCommand open modal dialogs and refresh the display
 * after them. Complete hands the model's DownloadHandler to the progress dialog.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using DYMO.CALROREX.LM500TS.Models;
using DYMO.CALROREX.LM500TS.Views;
using DYMO.CALROREX.LM500TS.Resources;
using Localization_Resources = DYMO.CALROREX.LM500TS.Resources.Localization_Resources;
using System.ComponentModel;
using System.Globalization;
using DYMO.CALROREX.Neptune;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
    public class TSDownloadPageViewModel : TSWizardPageBaseViewModel, IWizardCompletion
    {
        /// <summary>
        /// Owns the device handle, the chosen folder and the download work; every other member
        /// reads or writes through it.
        /// </summary>
        private TSDownloadPageModel _model;

        /// <summary>
        /// Free space as last read from the device; it stays 0 until updateAvailableSpace runs,
        /// which first happens on load.
        /// </summary>
        private int _availableBytes;
        /// <summary>
        /// Exposes the stored integer as a double so AvailableSpaceText can format it with one
        /// decimal; for example, 512 becomes "512.0" in the current culture.
        /// </summary>
        public double AvailableSpace
        {
            get { return _availableBytes; }
        }

        private double _value;
        /// <summary>
        /// Set from the model's calculated download size on each load; the setter also raises
        /// AvailableSpaceText so bound text refreshes along with it.
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                base.OnPropertyChanged("Value");
                base.OnPropertyChanged("AvailableSpaceText");
            }
        }

        public string AvailableSpaceText 
        {
            get
            {
                return String.Format(Localization_Resources.TSDownloadLoc.AvailableSpace, AvailableSpace.ToString("0.0", CultureInfo.CurrentCulture));
            }
        }

        public string DestinationFolder
        {
            get { return _model.DownloadFolder ; }
        }

        private string _displayDestinationFolder;
        /// <summary>
        /// The folder path as shown to the user, with the public download folder replaced by its
        /// localized name; only updateDisplayFolder fills it.
        /// </summary>
        public string DisplayDestinationFolder
        {
            get
            {
                return _displayDestinationFolder;
            }
            private set
            {
                _displayDestinationFolder = value;
                base.OnPropertyChanged("DisplayDestinationFolder");
            }
        }

        public TSDownloadPageViewModel()
        {
            _model = new TSDownloadPageModel();
            // Forwards the model's DownloadFolder change as a DisplayDestinationFolder notice; the
            // displayed string itself changes only when updateDisplayFolder runs.
            _model.PropertyChanged += delegate(object o, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "DownloadFolder")
                    base.OnPropertyChanged("DisplayDestinationFolder");
            };
        }

        private void updateDisplayFolder()
        {
            // Replaces every occurrence of the public folder path text, so a folder below it shows
            // the localized folder name followed by the rest of its path.
            DisplayDestinationFolder = _model.DownloadFolder.Replace(_model.PublicDownloadFolder
                , Localization_Resources.TSOpenFolderLoc.DownloadFolderName);
        }

        /// <summary>
        /// True until the first load has set the dated default folder, so later loads keep whatever
        /// folder the user has chosen.
        /// </summary>
        private bool _first = true;

        private DelegateCommand _changeFolderCommand;
        public ICommand ChangeFolderCommand
        {
            get
            {
                if (_changeFolderCommand == null)
                    _changeFolderCommand = new DelegateCommand(changeFolder);

                return _changeFolderCommand;
            }
        }

        private void changeFolder()
        {
            // The active window becomes the owner of the folder dialog and of the error box;
            // SingleOrDefault yields null when no window is active.
            Window parentWindow = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive == true);
            try
            {   
                {
                    // Touches the device before any dialog opens: if NeptuneDevice is null this
                    // throws, and the catch below reports the printer as disconnected.
                    string ignored = _model.NeptuneDevice.ToString();
                }
                var dialog = new TSOpenFolderView();
                dialog.Owner = parentWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // Only an OK result changes the folder; cancelling or closing the dialog leaves
                // the download folder as it was.
                if (dialog.ShowDialog() == true)
                {
                    TSOpenFolderViewModel viewModel = dialog.DataContext as TSOpenFolderViewModel;
                    if (viewModel != null)
                    {
                        // The model gets the raw device path, and the display text is rebuilt from
                        // it straight after.
                        _model.DownloadFolder = viewModel.SelectedFolder.PathInfo.Path ;
                        updateDisplayFolder();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in the try block, whether from the device check or from the dialog,
                // ends here with the disconnected message.
                MessageBox.Show(parentWindow,
                        Localization_Resources.TSFileManagerLoc.PrinterDisconnectedError,
                        Localization_Resources.TSFileManagerLoc.PrinterDisconnectedErrorMessageTitle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
            }
        }

        private DelegateCommand _manageFilesCommand;
        public ICommand ManageFilesCommand
        {
            get
            {
                if (_manageFilesCommand == null)
                    _manageFilesCommand = new DelegateCommand(manageFiles);

                return _manageFilesCommand;
            }
        }

        private void manageFiles()
        {
            // Errors from the dialog or from the free-space read are swallowed without a message,
            // leaving the shown values as they were.
            try
            {
                TsFolderViewModel viewModel = new TsFolderViewModel();
                var dialog = new TsFileManagerDialog();
                dialog.LayoutRoot.DataContext = viewModel;
                dialog.Owner = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive == true);
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // Blocks until the file manager closes, then rereads free space so the page
                // reflects files changed there.
                dialog.ShowDialog();
                updateAvailableSpace();
            }
            catch (Exception)
            { }
        }

        private void updateAvailableSpace()
        {
            // Reads free space from the device and raises both the number and its formatted text
            // so that bindings to either one update.
            _availableBytes = _model.NeptuneDevice.GetFreeDiskSpace();
            OnPropertyChanged("AvailableSpace");
            OnPropertyChanged("AvailableSpaceText");
        }

        private DelegateCommand _loadedCommand;
        public DelegateCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                    _loadedCommand = new DelegateCommand(loaded);

                return _loadedCommand;
            }
        }

        private void loaded()
        {
            // The default folder is the public download folder plus today's date as
            // month_day_year, joined through the device's CombinePath.
            if (_first)
            {
                string newfolder = DateTime.Now.ToString("MM_dd_yyyy");
                _model.DownloadFolder = _model.NeptuneDevice.CombinePath(_model.PublicDownloadFolder, newfolder);
                updateDisplayFolder();
                _first = false;
            }

            // Free space and the download size are refreshed on every load, not only the first, so
            // they are current each time the page is shown.
            updateAvailableSpace();
            this.Value = (double)_model.GetCalculatedDownloadSize();
        }

        public override bool CancelGoForward()
        {
            // Returns true after showing the disconnected message when the model reports that the
            // device cannot download, and false otherwise.
            if (_model.DeviceCanDownload == false)
            {
                MessageBox.Show(Localization_Resources.TSFileManagerLoc.PrinterDisconnectedError,
                       Localization_Resources.TSFileManagerLoc.PrinterDisconnectedErrorMessageTitle,
                       MessageBoxButton.OK,
                       MessageBoxImage.Hand);
                 return true;
            }
            return false;
        }


        public bool Complete()
        {
            //progress dialog
            var count = _model.RowIndicesToDownload.Count;
            // The label count comes from the rows queued for download and is inserted into the
            // localized DownloadLabels format.
            string labelText = String.Format(Localization_Resources.TSDownloadLoc.DownloadLabels, count);

            ProgressDialog progress = new ProgressDialog(Localization_Resources.TSDownloadLoc.DownloadProgress
                            , labelText
                            , Localization_Resources.TSDownloadLoc.DownloadComplete
                            , Localization_Resources.TSDownloadLoc.DownloadCancelled
                            , true
                            , false
                            ,Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive == true));

            // Runs the model's DownloadHandler under the progress dialog and returns the dialog's
            // result as the completion outcome.
            return progress.Start(_model.DownloadHandler);
        }

    }
}
