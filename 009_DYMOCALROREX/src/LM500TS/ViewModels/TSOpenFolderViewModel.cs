/*
 * Backs a modal folder browser over the device's folders, rooted at the public download folder,
 * which the constructor fetches and creates if it is missing. Setting CurrentFolder always reloads
 * Folders with the folder entries beneath it, so the code assigns CurrentFolder to itself to
 * refresh the list after creating or renaming a folder. SelectedFolder is the highlighted entry:
 * OpenFolderCommand moves into it, FolderUpCommand moves to the parent except at the root, and
 * SelectCommand or CancelCommand ends the dialog through the active window's DialogResult. New
 * folders and renames pass through an editing mode on the wrapper, which is committed when
 * NewFolderEnteredCommand fires or when the selection moves away.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using DYMO.CALROREX.LM500TS.Models;
using DYMO.CALROREX.LM500TS.Resources;
using Localization_Resources = DYMO.CALROREX.LM500TS.Resources.Localization_Resources;
using System.Collections.ObjectModel;
using DYMO.CALROREX.Neptune;
using System.Linq;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
    public class TSOpenFolderViewModel : BaseViewModel
    {
        private TSOpenFolderModel _model;
        /// <summary>
        /// Root of browsing, read once from the device; canFolderUp compares the current path
        /// against it.
        /// </summary>
        private readonly string _publicDownloadFolder;

        private PathInfoWrapper _selectedFolder;
        public PathInfoWrapper SelectedFolder
        {
            get
            {
                return _selectedFolder;
            }
            set
            {
                // A pending rename on the outgoing selection is committed before the selection
                // changes. newFolderEntered clears IsEditing first, so the nested SelectedFolder
                // assignment it makes does not commit a second time, and the value assigned here
                // then wins.
                if ((_selectedFolder != null) && _selectedFolder.IsEditing)
                {
                    newFolderEntered(_selectedFolder);
                }
                _selectedFolder = value;
                base.OnPropertyChanged("SelectedFolder");
            }
        }

        private PathInfoWrapper _currentFolder;
        public PathInfoWrapper CurrentFolder
        {
            get
            {
                return _currentFolder;
            }
            set
            {
                // The setter always reloads Folders, even when it is given the same wrapper, which
                // is what makes CurrentFolder = CurrentFolder work as a refresh.
                _currentFolder = value;
                base.OnPropertyChanged("CurrentFolder");
                loadSubFolders();
            }
        }

        private ObservableCollection<PathInfoWrapper> _folders;
        public ObservableCollection<PathInfoWrapper> Folders
        {
            get
            {
                return _folders;
            }
            set
            {
                _folders = value;
                base.OnPropertyChanged("Folders");
            }
        }

        public TSOpenFolderViewModel()
        {
            _model = new TSOpenFolderModel();

            // Folders must exist before initialize sets CurrentFolder, because loadSubFolders
            // clears and fills this collection.
            Folders = new ObservableCollection<PathInfoWrapper>();

            _publicDownloadFolder = _model.NeptuneDevice.GetPublicDownloadFolder();

            initialize();
        }

        private void initialize()
        {
            string folder = _publicDownloadFolder;
            // Creates the root on the device when it is missing, so that GetSubPaths has a folder
            // to list.
            if (!_model.NeptuneDevice.PathExist(folder))
            {
                _model.NeptuneDevice.CreateFolder(folder);
            }
            CurrentFolder = new PathInfoWrapper() { PathInfo = _model.NeptuneDevice.GetPathInfo(folder) };
        }

        private void loadSubFolders()
        {
            // Clears first, so a null CurrentFolder leaves an empty list.
            Folders.Clear();

            if (this.CurrentFolder != null)
            {
                foreach(DYMO.CALROREX.Neptune.PathInfo pathinfo in _model.NeptuneDevice.GetSubPaths(CurrentFolder.PathInfo.Path))
                {
                    // Files under the folder are skipped; only folder entries are wrapped and
                    // listed.
                    if (pathinfo.IsFolder == true)
                    {
                        Folders.Add(new PathInfoWrapper(){ PathInfo=pathinfo});
                    }
                }
            }
        }

        private bool checkPrinterConnection()
        {
            bool result = true;
            
            // Only a null device counts as disconnected here; a device object whose later calls
            // fail is not caught by this check.
            if (_model.NeptuneDevice == null)
            {
                MessageBox.Show(Localization_Resources.TSFileManagerLoc.PrinterDisconnectedError,
                       Localization_Resources.TSFileManagerLoc.PrinterDisconnectedErrorMessageTitle,
                       MessageBoxButton.OK,
                       MessageBoxImage.Hand);
                result = false; 
            }
            return result;
        }

 #region "Commands"


        private DelegateCommand _selectCommand;
        public ICommand SelectCommand
        {
            get
            {
                if (_selectCommand == null)
                    _selectCommand = new DelegateCommand(select, canSelect);

                return _selectCommand;
            }
        }

        private void select()
        {
            var parentWindow = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive == true);
            // Setting DialogResult on a window shown with ShowDialog closes it, and the caller
            // then reads SelectedFolder.
            parentWindow.DialogResult = true;
        }

        private bool canSelect()
        {
            // Select stays disabled until a folder is highlighted, so the caller can rely on
            // SelectedFolder being set after a true result.
            return _selectedFolder != null;
        }

        private DelegateCommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                    _cancelCommand = new DelegateCommand(cancel);

                return _cancelCommand;
            }
        }

        private void cancel()
        {
            var parentWindow = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive == true);
            // A false result tells the caller to leave its folder unchanged.
            parentWindow.DialogResult = false;
        }

        private DelegateCommand _openFolderCommand;
        public ICommand OpenFolderCommand
        {
            get
            {
                if (_openFolderCommand == null)
                    _openFolderCommand = new DelegateCommand(openFolder, canOpenFolder);

                return _openFolderCommand;
            }
        }

        private void openFolder()
        {
            if (!checkPrinterConnection())
            {
                return;
            }
            // Navigates into the highlighted folder; the highlight is not cleared and still refers
            // to that wrapper.
            CurrentFolder = SelectedFolder;
        }

        private bool canOpenFolder()
        {
            return _selectedFolder != null;
        }

        private DelegateCommand _folderUpCommand;
        public ICommand FolderUpCommand
        {
            get
            {
                if (_folderUpCommand == null)
                    _folderUpCommand = new DelegateCommand( folderUp, canFolderUp);

                return _folderUpCommand;
            }
        }

        private void folderUp()
        {
            if (!checkPrinterConnection())
            {
                return;
            }
            try
            {
                // Example: a path that splits into the parts a, b and c is rebuilt from a and b
                // and then opened. If the split yields no parts, RemoveAt throws and the catch
                // below shows the disconnected message.
                List<string> sl = _model.NeptuneDevice.SplitPath(CurrentFolder.PathInfo.Path);
                // Drops the last path part to reach the parent.
                sl.RemoveAt(sl.Count - 1);
                CurrentFolder = new PathInfoWrapper() { PathInfo = _model.NeptuneDevice.GetPathInfo(_model.NeptuneDevice.CombinePath(sl)) };
            }
            catch
            {
                MessageBox.Show(Localization_Resources.TSFileManagerLoc.PrinterDisconnectedError,
                       Localization_Resources.TSFileManagerLoc.PrinterDisconnectedErrorMessageTitle,
                       MessageBoxButton.OK,
                       MessageBoxImage.Hand);
            }
        }



        private bool canFolderUp()
        {
            bool result = false;
            if (this.CurrentFolder != null)
            {
                try
                {
                    // The command is disabled only at the root itself or when reading the path
                    // throws; both catches leave result false.
                    result = this.CurrentFolder.PathInfo.Path != _publicDownloadFolder;
                }
                catch (NullReferenceException)
                { }
                catch (Exception)
                { }
           }
            return result;
        }

        private DelegateCommand _folderAddCommand;
        public ICommand FolderAddCommand
        {
            get
            {
                if (_folderAddCommand == null)
                    _folderAddCommand = new DelegateCommand(folderAdd);

                return _folderAddCommand;
            }
        }

        private void folderAdd()
        {
            if (!checkPrinterConnection())
            {
                return;
            }
            // The model supplies the new folder's name for the current path; the folder is then
            // created on the device and the list is refreshed.
            string foldername = _model.GetValidNewFolderName(CurrentFolder.PathInfo.Path);
            string path = _model.NeptuneDevice.CombinePath(CurrentFolder.PathInfo.Path, foldername);
            _model.NeptuneDevice.CreateFolder(path);
            CurrentFolder = CurrentFolder;
            // The first listed folder whose path ends with the generated name is selected and put
            // into editing mode so the user can type a name at once. Selecting it first commits
            // any rename still open on the previous selection.
            foreach(PathInfoWrapper p in Folders)
            {
                if (p.PathInfo.Path.EndsWith(foldername))
                {
                    SelectedFolder = p;
                    SelectedFolder.IsEditing = true;
                    // With more than six folders, the list is rebuilt so that the new entry sits
                    // fifth rather than wherever the device listed it.
                    if (Folders.Count > 6)
                    {
                        Folders = ReorderFolder(p);
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Returns a new collection with newFolder moved to index 4 and the others kept in order;
        /// for example, A, B, C, D, E, F, N becomes A, B, C, D, N, E, F. The insertion happens once
        /// four others have been copied, so it needs at least five other folders, which the
        /// caller's count above six ensures.
        /// </summary>
        private ObservableCollection<PathInfoWrapper> ReorderFolder(PathInfoWrapper newFolder)
        {
            ObservableCollection<PathInfoWrapper> newFolders = new ObservableCollection<PathInfoWrapper>();

            foreach (PathInfoWrapper p in Folders)
            {
                if (newFolder != p)
                {
                    if (newFolders.Count == 4)
                    {
                        newFolders.Add(newFolder);
                    }
                    newFolders.Add(p);
                }

            }

            return newFolders;

        }

        private DelegateCommand _renameFolderCommand;
        public ICommand RenameFolderCommand
        {
            get
            {
                if (_renameFolderCommand == null)
                    _renameFolderCommand = new DelegateCommand(renameFolder);

                return _renameFolderCommand;
            }
        }

        private void renameFolder()
        {
            if (!checkPrinterConnection())
            {
                return;
            }
            // Only turns on editing; the new name is applied by newFolderEntered when
            // NewFolderEnteredCommand fires or when the selection changes.
            SelectedFolder.IsEditing = true;
        }

        private DelegateCommand<PathInfoWrapper> _newFolderEnteredCommand;
        public ICommand NewFolderEnteredCommand
        {
            get
            {
                if (_newFolderEnteredCommand == null)
                    _newFolderEnteredCommand = new DelegateCommand<PathInfoWrapper>(newFolderEntered);

                return _newFolderEnteredCommand;
            }
        }

        private void newFolderEntered(PathInfoWrapper wrapper)
        {
            // A wrapper that is not being edited is ignored, so a second commit for the same
            // wrapper does nothing.
            if (wrapper.IsEditing)
            {
                string newName = wrapper.NewFolderName;
                // Editing is switched off before the rename so that the SelectedFolder assignment
                // below does not try to commit this wrapper again.
                wrapper.IsEditing = false;
                if (wrapper.RenameFolder(_model.NeptuneDevice))
                {
                    // On success the list is reloaded and the entry whose Name matches the typed
                    // name is selected; on failure nothing is reloaded and the old selection
                    // stays.
                    CurrentFolder = CurrentFolder;
                    foreach (PathInfoWrapper f in Folders)
                    {
                        if (f.Name == newName)
                        {
                            SelectedFolder = f;
                            break;
                        }
                    }
                }
            }
        }
#endregion


    }
}
