/*
 * Backs a dialog for picking clip art from the collection that TSSelectClipArtModel loads. OK
 * closes the window with SelectedClipArt kept, while Cancel clears it before closing, so code
 * reading SelectedClipArt after the dialog sees null for a cancel. Adding and deleting an image
 * follow the same order: change the model, save, reload, then call MainWindow.ReloadClipArt when
 * it is set so the main window refreshes its own clip art.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;
using Microsoft.Win32;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using DYMO.CALROREX.Properties;
using Settings = DYMO.CALROREX.Properties.Settings;
using DYMO.CALROREX.LM500TS.Views;
using DYMO.CALROREX.LM500TS.Models;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.ArtPortfolio.ViewModels;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
    public class TSSelectClipArtViewModel : BaseViewModel
    {
        public string HelpFile
        {
            get
            {
                return CalrorexHelp.HelpFile;
            }
        }
        public int HelpTopicID
        {
            get
            {
                // Fixed help topic number for this dialog in the CALROREX help file.
                return 1065;
            }
        }

        /// <summary>
        /// Holds the clip art collection and does the add, delete, save and load work; replacing it
        /// raises Model so bindings pick up the new instance.
        /// </summary>
        private TSSelectClipArtModel _model;
        public TSSelectClipArtModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
                base.OnPropertyChanged("Model");
            }
        }

        private ClipartInfoViewModel _selectedClipArt;
        public ClipartInfoViewModel SelectedClipArt
        {
            get
            {
                return _selectedClipArt;
            }
            set
            {
                _selectedClipArt = value;
                base.OnPropertyChanged("SelectedClipArt");
            }
        }

        /// <summary>
        /// Builds a new comparer over the current Arts on each read, so it reflects the collection
        /// as it stands when read.
        /// </summary>
        public MainWindow.ClipartComparer ClipArtComparer
        {
            get
            {
                return (new MainWindow.ClipartComparer(Model.ClipArtViewModel.Arts));
            }
        }

        public TSSelectClipArtViewModel()
        {

            Model = new TSSelectClipArtModel();
        }

        private DelegateCommand _okCommand;
        public ICommand OKCommand
        {
            get
            {
                if (_okCommand == null)
                    _okCommand = new DelegateCommand(ok, canOk);

                return _okCommand;
            }
        }

        private void ok()
        {
            base.ParentWindow.Close();
        }

        /// <summary>
        /// OK and Delete both depend on a selection; canOk and canDeleteClipArt return false while
        /// SelectedClipArt is null.
        /// </summary>
        private bool canOk()
        {
            return (SelectedClipArt != null);
        }

        private DelegateCommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if(_cancelCommand == null)
                    _cancelCommand = new DelegateCommand(cancel);
                return _cancelCommand;
            }
        }

        private void cancel()
        {
            // Clearing the selection before closing is what marks the dialog as cancelled for
            // whoever reads SelectedClipArt.
            SelectedClipArt = null;
            base.ParentWindow.Close();
        }

        private DelegateCommand _addClipArtCommand;
        public ICommand AddClipArtCommand
        {
            get
            {
                if (_addClipArtCommand == null)
                    _addClipArtCommand = new DelegateCommand(addClipArt);

                return _addClipArtCommand;
            }
        }
        private void addClipArt()
        {
            // Starts in the folder remembered in settings, or in My Pictures when none is stored,
            // and accepts a single existing file matching the image filter.
            OpenFileDialog ofd = new OpenFileDialog()
            {
                InitialDirectory = string.IsNullOrEmpty(Settings.Default.SelectImageLastUsedFolder) ? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) : Settings.Default.SelectImageLastUsedFolder,
                CheckFileExists = true,
                Multiselect = false,
                Filter = Strings.ImageFilesFilter
            };

            // Only a false result returns early. A chosen file is added, saved and reloaded in
            // that order, so the reloaded list includes it.
            if (ofd.ShowDialog(base.ParentWindow) == false) return;

            Model.AddClipArt(ofd.FileName);

            Model.SaveClipArt();
            Model.LoadClipArt();
            // ReloadClipArt is a static delegate that may be unset, so it is checked before the
            // call.
            if (MainWindow.ReloadClipArt != null) MainWindow.ReloadClipArt();
        }


        private DelegateCommand _deleteClipArtCommand;
        public ICommand DeleteClipArtCommand
        {
            get
            {
                if (_deleteClipArtCommand == null)
                    _deleteClipArtCommand = new DelegateCommand(deleteClipArt, canDeleteClipArt);

                return _deleteClipArtCommand;
            }
        }

        private void deleteClipArt()
        {

            // Removes the selected item from the model, then saves and reloads so the stored
            // collection and the shown list match, and lets the main window reload too.
            Model.DeleteClipArt(SelectedClipArt);
            Model.SaveClipArt();
            Model.LoadClipArt();
            if (MainWindow.ReloadClipArt != null) MainWindow.ReloadClipArt();
        }

        private bool canDeleteClipArt()
        {
            return (SelectedClipArt!=null);
        }

        private DelegateCommand _showAllCommand;
        public ICommand ShowAllCommand
        {
            get
            {
                if (_showAllCommand == null)
                    _showAllCommand = new DelegateCommand(showAll);

                return _showAllCommand;
            }
        }

        private void showAll()
        {
            // Show All and Hide All pass straight through to ExpandAll and HideAll on the model's
            // clip art view model and leave the selection untouched.
            Model.ClipArtViewModel.ExpandAll();
        }

        private DelegateCommand _hideAllCommand;
        public ICommand HideAllCommand
        {
            get
            {
                if (_hideAllCommand == null)
                    _hideAllCommand = new DelegateCommand(hideAll);

                return _hideAllCommand;
            }
        }

        private void hideAll()
        {
            Model.ClipArtViewModel.HideAll();
        }
    }
}
