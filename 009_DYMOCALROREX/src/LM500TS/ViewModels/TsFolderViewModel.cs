/*
 * Runs a file-manager view over a device folder tree read through NeptuneService, with one root
 * for labels and one for clipart, picked through the two Categories entries. _currentFolder is the
 * shared cursor: navigation, category changes and most can-execute checks read it. After
 * construction only UpdateCurrentFolder changes it, raising CurrentFolderContent and StatusInfo as
 * it does. Cut and copy snapshot the selection into _copiedItems with its source folder, and
 * PasteItems replays that list into the current folder, deleting the sources after a cut.
 * Operations that write to the device or start a rename first call checkPrinterConnection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using DYMO.WPFCommon.MVVM;
using DYMO.CALROREX.LM500TS.Models;
using DYMO.CALROREX.LM500TS.Resources;
using DYMO.CALROREX.Neptune;
using Localization_Resources = DYMO.CALROREX.LM500TS.Resources.Localization_Resources;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.CALROREX.LM500TS.ViewModels
{
	public class TsFolderViewModel : IDisposable, INotifyPropertyChanged
	{
        #region member variables
		/// <summary>
		/// Created and owned by this instance, and released in Dispose.
		/// </summary>
		private readonly NeptuneService _service;
		private readonly TsFolderItem _labelsRoot;
        private readonly TsFolderItem _clipartRoot;
		private TsFolderItem _currentFolder;
		private ObservableCollection<TsFolderCategory> _categories;
		private TsFolderCategory _currentCategory;
        /// <summary>
        /// Subscribed in the constructor. Any add, remove or clear re-evaluates the commands that
        /// depend on the selection.
        /// </summary>
        private ObservableCollection<TsFolderItem> _selectedItems = new ObservableCollection<TsFolderItem>();
        /// <summary>
        /// Starts empty, not cut and with no source folder, so paste is disabled. It is set to null
        /// after a paste or on switching to clipart, and CanPasteItems treats null like empty.
        /// </summary>
        private CopiedItemsList _copiedItems = new CopiedItemsList(new List<TsFolderItem>(), null, false);
        #endregion 

		#region constructor
        public TsFolderViewModel()
        {
            _service = new NeptuneService();

            Stopwatch sw = new Stopwatch();
            sw.Start();
            _labelsRoot = _service.GetRootFolder();
            _clipartRoot = _service.GetClipartFolder();
            sw.Stop();
            // The logged time covers reading both roots from the service.
            System.Diagnostics.Trace.TraceInformation("Device loaded in {0} ms", sw.ElapsedMilliseconds);

			// The labels root is the starting folder, which matches the Labels category that
			// InitFolderCategories selects first.
			_currentFolder = _labelsRoot;
			
			InitFolderCategories();

            InitCommands();
            _selectedItems.CollectionChanged += (sender, e) => this.OnSelectedItemsChanged(e);  
		}

        public void Dispose()
        {
            _service.Dispose();   
        }
		#endregion 

        

		#region public properties

		public ObservableCollection<TsFolderCategory> Categories
		{
			get { 
				// The constructor has already filled this, so the branch only matters if it were
				// ever reset to null.
				if(_categories == null)
				{
					InitFolderCategories();
				}
				return _categories; 
			}
		}

		public IEnumerable<TsFolderItem> CurrentFolderContent
		{
			get { return _currentFolder.Items; }
		}
		
		public TsFolderCategory CurrentCategory
		{
			get { return _currentCategory; }
			set
			{ 
                // Any non-null category clears the selection. Choosing clipart also empties the
                // clipboard, so cut or copied labels cannot be pasted among clipart. Setting null
                // leaves the folder as it is but still refreshes commands.
                _currentCategory = value;
                if (_currentCategory != null)
                {
                    _selectedItems.Clear();
                    if (_currentCategory.Type == TsFolderCategoryType.TsClipart)
                    {
                        _copiedItems = null;
                        this.UpdateCurrentFolder(_clipartRoot);
                    }
                    else if (_currentCategory.Type == TsFolderCategoryType.TsLabels)
                    {
                        this.UpdateCurrentFolder(_labelsRoot);
                    }
                }
                this.UpdateUICommands();
			}
		}
		
		public string MemoryUsedLabels 
		{
			get 
			{
				// Recomputed on every read from the whole labels tree and formatted by
				// FormatMemorySize. UpdateMemoryUsedInfo tells bindings to read it again.
				int size = _labelsRoot.GetFolderContentSize();
				string formattedSize = size.FormatMemorySize();
                return String.Format(Localization_Resources.TSFileManagerLoc.MemoryUsedLabels, formattedSize);
			}
		}

        public string MemoryUsedClipart
        {
            get
            {
                int size = _clipartRoot.GetFolderContentSize();
                string formattedSize = size.FormatMemorySize();
                return String.Format(Localization_Resources.TSFileManagerLoc.MemoryUsedClipart, formattedSize);
            }
        }

		public string MemoryAvailable
		{
			get 
			{
                // Unlike the used-memory strings, the free amount is inserted as a raw number
                // without FormatMemorySize.
                int size = _service.GetFreeMemory();
                return String.Format(Localization_Resources.TSFileManagerLoc.MemoryAvailable, size);
			}
		}
		
		public string StatusInfo
		{
			get 
			{
				// Recomputed on each read by walking the current folder's parent chain.
				return ComposeFolderVirtualPath(_currentFolder);
			}
		}
        public ObservableCollection<TsFolderItem> SelectedItems
        {
           get { return _selectedItems; }
        }
        #endregion public properties

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChanged Members

        // Create a generic protected method (called throughout the library) for raising PropertyChanged
        protected void RaisePropertyChanged(string property_name)
        {
            PropertyChangedEventHandler temp = PropertyChanged; // copy to temporary variable for thread safety
            if (temp != null)	// if something is subscribed then raise the event

                temp(this, new PropertyChangedEventArgs(property_name));
        }

        /// <summary>
        /// Clears no selection and refreshes no commands, so callers do both themselves.
        /// </summary>
        internal void UpdateCurrentFolder(TsFolderItem newFolder)
		{
			_currentFolder = newFolder;
			this.RaisePropertyChanged("CurrentFolderContent");
			this.RaisePropertyChanged("StatusInfo");
		}
		
		/// <summary>
		/// Callers run this after the folder or category changes so the buttons reflect the new
		/// location.
		/// </summary>
		internal void UpdateUICommands()
		{
			OneLevelUpCommand.RaiseCanExecuteChanged();
			CutItemsCommand.RaiseCanExecuteChanged();
			PasteItemsCommand.RaiseCanExecuteChanged();
			NewFolderCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
		}
		
		/// <summary>
		/// Called after deletions. Each of the three getters queries the tree or the service again
		/// when bindings re-read it.
		/// </summary>
		internal void UpdateMemoryUsedInfo()
		{
			this.RaisePropertyChanged("MemoryUsedLabels");
            this.RaisePropertyChanged("MemoryUsedClipart");
			this.RaisePropertyChanged("MemoryAvailable");
		}
		
		internal void InitFolderCategories()
		{
            if (_categories == null)
            {
                _categories = new ObservableCollection<TsFolderCategory>(new TsFolderCategory[]
                {
                    new TsFolderCategory(Localization_Resources.TSFileManagerLoc.LabelsCategory, TsFolderCategoryType.TsLabels),
                    new TsFolderCategory(Localization_Resources.TSFileManagerLoc.ClipartCategory, TsFolderCategoryType.TsClipart)
                });
            }
            // Runs even when the collection already exists. It resets the category to Labels by
            // writing the field, so no notification fires and the folder is not switched.
            _currentCategory = _categories[0];
		}
		
		internal string ComposeFolderVirtualPath(TsFolderItem folder)
		{
			string virtualPath = string.Empty;
			while(true)
			{
				// Reaching a root ends the walk, so a root folder yields an empty string. Every
				// non-root folder must have a Parent chain that ends at a root.
				if(folder.IsRoot)
				{
					break;
				}
				// Trimmed names are prepended. Starting at "Shipping" whose parent is "Work" under
				// the root, the result is Work\Shipping.
				virtualPath = string.IsNullOrEmpty(virtualPath) ? folder.DisplayName.Trim() : folder.DisplayName.Trim() + "\\" + virtualPath;
				folder = folder.Parent;
			}
			return virtualPath;
		}

        public ActionCommand OneLevelDownCommand { get; private set; }

        private void CreateOneLevelDownCommand()
        {
            this.OneLevelDownCommand = new ActionCommand((item) => this.CanNavigateDown(item), (item) => this.NavigateOneLevelDown(item));
        }

        public bool CanNavigateDown(object param)
        {
            TsFolderItem folderItem = param as TsFolderItem;
            if (folderItem == null) return false;
            
            // Only folders can be entered. Labels, null and non-item parameters disable the
            // command.
            return folderItem.IsFolder;            
        }

        public void NavigateOneLevelDown(object param) // navigate one folder down
        {
            TsFolderItem folderToNavigate = param as TsFolderItem;
            if (folderToNavigate == null || folderToNavigate == null) { return; }

            // Clearing before the switch keeps items selected in the old folder from being acted
            // on in the new one.
            this._selectedItems.Clear();
            this.UpdateCurrentFolder(folderToNavigate);
            this.UpdateUICommands();
        }

        public ActionCommand OneLevelUpCommand { get; private set; }

        private void CreateOneLevelUpCommand()
        {
            this.OneLevelUpCommand = new ActionCommand((item) => this.CanNavigateUp(item), (item) => this.NavigateOneLevelUp(item));
        }

        public bool CanNavigateUp(object param)
        {
            // Ignores its parameter and is disabled at either root.
            return !_currentFolder.IsRoot;
        }

        public void NavigateOneLevelUp(object param) // navigate one folder up
        {
            // The folder being left is selected again after moving up, so it is highlighted in its
            // parent's listing. The Add raises OnSelectedItemsChanged.
            TsFolderItem folderToSelect = this._currentFolder;
            this.UpdateCurrentFolder(this._currentFolder.Parent);

            this._selectedItems.Clear();
            this._selectedItems.Add(folderToSelect);

            
            this.UpdateUICommands();
        }

        public ActionCommand DeleteCommand { get; private set; }

        private void CreateDeleteCommand()
        {
            this.DeleteCommand = new ActionCommand((item) => this.CanDelete(item), (item) => this.DeleteFolderItem(item));
        }

        public bool CanDelete(object param)
        {
            // Roots are protected, except the clipart root (type TsFolderClipart), whose items can
            // be deleted at the top level.
            if (_currentFolder.IsRoot && _currentFolder.Type != TsFolderItemType.TsFolderClipart) { return false; } 
            /* check if something is selected*/
            if (_selectedItems.Count == 0) { return false; }
            return true;
        }

        public void DeleteFolderItem(object param)
        {

            // Silent only when every selected item is a folder whose whole subtree holds nothing
            // but folders. Any label anywhere, including a selected label, brings up the
            // confirmation.
            if (this.ValidateSilentDelete(new List<TsFolderItem>(this._selectedItems)) == true)
            {
                this.DeleteSelected();
            }
            else
            {
                MessageBoxResult result = MessageBox.Show("You are about to delete selected folder(s)/label(s). All the labels in the folder will also be deleted.\r\n\r\nDo you want to continue?", "Confirm Delete", MessageBoxButton.OKCancel);
                if (result.Equals(MessageBoxResult.OK))
                {
                    this.DeleteSelected();
                }
                else return;
            }
            // Also reached when DeleteSelected stopped because the device was missing. Cancelling
            // the dialog returns earlier and keeps the selection.
            _selectedItems.Clear();
            this.RaisePropertyChanged("CurrentFolderContent");
            this.UpdateMemoryUsedInfo();
            return;
        }

        /// <summary>
        /// Recursive. An empty list returns true, so empty folders and trees of empty folders
        /// delete silently, while the first non-folder found returns false.
        /// </summary>
        bool ValidateSilentDelete(List<TsFolderItem> items)
        {
            foreach (TsFolderItem item in items)
            {
                if (item.IsFolder)
                {
                    if (!this.ValidateSilentDelete(new List<TsFolderItem>(item.Items)))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }		

		void DeleteSelected()
		{
            // DeleteSingleItem checks again for each item, so after a disconnect partway through,
            // each remaining item shows the message and is skipped.
            if (!checkPrinterConnection())
			{
				return;
			}
			
            foreach (TsFolderItem item in this._selectedItems)
            {
                this.DeleteSingleItem(item);
            }
		}

        private void DeleteSingleItem(TsFolderItem item)
        {
            if (!checkPrinterConnection())
            {
                return;
            }
			
			if(item.IsFolder)
			{
                // A folder's contents are removed first, and then the item itself is removed from
                // its parent by name.
                item.DeleteAllContent();
			}
            
            var parentFolder = item.Parent;
			parentFolder.DeleteSubItem(item.Name);
        }

        public ActionCommand NewFolderCommand { get; private set; }

        private void CreateNewFolderCommand()
        {
            this.NewFolderCommand = new ActionCommand((param) => this.CanCreateNewFolder(param), (param) => this.NewFolderCommandExecute());
        }

        public bool CanCreateNewFolder(object param)
        {
            // New folders go only inside a subfolder of the labels tree, never at a root or in the
            // recently printed folder.
            if (_currentFolder.IsRoot || _currentFolder.IsRecentlyPrintedLabelsFolder) { return false; }
            if (_currentCategory != null && _currentCategory.Type == TsFolderCategoryType.TsLabels)
            {
                return true;
            }
            return false;
        }

        public void NewFolderCommandExecute()
        {
            if (!checkPrinterConnection())
            {
                return;
            }
            this._selectedItems.Clear();
            // The selection is cleared first and the new folder added afterwards, so it ends up
            // the only selected item. IsEditing then puts it into name editing.
            TsFolderItem newFolder = this._currentFolder.CreateNewFolder(Localization_Resources.TSFileManagerLoc.NewFolderTitle);
            this.RaisePropertyChanged("CurrentFolderContent");
            this._selectedItems.Add(newFolder);
            newFolder.IsEditing = true;   
        }

        public ActionCommand BeginEditItemNameCommand { get; private set; }

        private void CreateBeginEditItemNameCommand()
        {
            this.BeginEditItemNameCommand = new ActionCommand((item) => this.CanBeginItemRename(item), (item, control) => this.BeginItemRename(item, control));
        }

        public bool CanBeginItemRename(object item)
        {
            // Same location rule as for new folders. An item already being edited cannot begin
            // again.
            if (_currentFolder.IsRoot || _currentFolder.IsRecentlyPrintedLabelsFolder) { return false; }
            
            TsFolderItem currentItem = item as TsFolderItem;
            if (currentItem == null) return false;   

            return !currentItem.IsEditing;
        }

        public void BeginItemRename(object item, object control)
        {
            TsFolderItem currentItem = item as TsFolderItem;

            currentItem.IsEditing = true;
            // Re-raising the content lets the list pick up the item's edit state.
            this.RaisePropertyChanged("CurrentFolderContent");
        }


        public ActionCommand RenameItemCommand { get; private set; }

        private void CreateRenameItemCommand()
        {
            this.RenameItemCommand = new ActionCommand((param) => this.CanRenameItem(param), (param) => this.RenameItem(param));
        }

        public bool CanRenameItem(object param)
        {
            if (_currentFolder.IsRoot || _currentFolder.IsRecentlyPrintedLabelsFolder) { return false; }
            if (_currentCategory == null || _currentCategory.Type != TsFolderCategoryType.TsLabels)
            {
                return false;
            }
            // Allowed only for exactly one selected item in a labels subfolder.
            return _selectedItems.Count == 1;
        }

        public void RenameItem(object param)
        {
            if (!checkPrinterConnection())
            {
                return;
            }
            // Only switches the single selected item into edit mode. With any other count it does
            // nothing.
            if(this._selectedItems.Count == 1)
            {
                TsFolderItem currentItem = this._selectedItems[0];
                currentItem.IsEditing = true;
                this.RaisePropertyChanged("CurrentFolderContent");
            }
        }
        

        public ActionCommand CutItemsCommand { get; private set; }

        private void CreateCutItemsCommand()
        {
            this.CutItemsCommand = new ActionCommand((param) => this.CanCutItems(param), (param) => this.CutItems(param));
        }
        
        public bool CanCutItems(object param)
        {
            // Cut uses the same location, selection and category rules as copy.
            return CanCopyItems(param);
        }

        public void CutItems(object param)
        {
            // A snapshot together with the source folder and the cut flag. Nothing is removed
            // until PasteItems runs.
            this._copiedItems = new CopiedItemsList(new List<TsFolderItem>(this._selectedItems), this._currentFolder, true);
            this._selectedItems.Clear();
            // Paste depends on the clipboard, which OnSelectedItemsChanged does not refresh, so it
            // is re-queried here.
            this.PasteItemsCommand.RaiseCanExecuteChanged();  
        }

        public ActionCommand CopyItemsCommand { get; private set; }

        private void CreateCopyItemsCommand()
        {
            this.CopyItemsCommand = new ActionCommand((param) => this.CanCopyItems(param), (param) => this.CopyItems(param));
        }

        /// <summary> can copy, cut </summary>		
        public bool CanCopyItems(object param)
        {
            /* check if in the root folder */
            if (_currentFolder.IsRoot || !_currentFolder.AcceptsCutPasteOperations()) { return false; }
  
            /* check if something is selected*/
            if (_selectedItems.Count == 0) { return false; }
            
            /* for the clipart copy is disabled */
            if (this._currentCategory != null && this._currentCategory.Type == TsFolderCategoryType.TsClipart) { return false; }
            return true;
        }

        public void CopyItems(object param)
        {
            this._copiedItems = new CopiedItemsList(new List<TsFolderItem>(this._selectedItems), this._currentFolder, false);
            this._selectedItems.Clear();
            this.PasteItemsCommand.RaiseCanExecuteChanged();  
        }

        public ActionCommand PasteItemsCommand { get; private set; }

        private void CreatePasteItemsCommand()
        {
            this.PasteItemsCommand = new ActionCommand((param) => this.CanPasteItems(param), (param) => this.PasteItems(param));
        }

        /// <summary> CanPaste / cut/ copy</summary>		
        public bool CanPasteItems(object param)
        {
			// The same location rule as copy, and the clipboard must also hold at least one item.
			if(_currentFolder.IsRoot || !_currentFolder.AcceptsCutPasteOperations()) { return false; }
			 /* has copied items */
			if(_copiedItems == null || _copiedItems.Count == 0) { return false; }
			return true;
        }

        public void PasteItems(object param)
        {
            if (!checkPrinterConnection())
            {
                return;
            }
            // Both folders go through MakeNewPath with an empty name. When the two paths match,
            // the paste is skipped and the clipboard is kept.
            string destFolderPath = _service.MakeNewPath(this._currentFolder, String.Empty);
            string copiedFolderPath = _service.MakeNewPath(this._copiedItems.ItemsParentFolder, String.Empty);
            if (destFolderPath == copiedFolderPath)
            {
                return;
            }
            string errorMessage = String.Empty;
            // The wait cursor is reset in finally even when a copy throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Each item is copied into the current folder and, for a cut, its source is
                // deleted right away. An exception stops the remaining items, while earlier ones
                // stay pasted (and, for a cut, deleted).
                foreach(TsFolderItem item in this._copiedItems.Items)
                {
                    if(item.IsFolder)
                    {
                        this.CopyFolder(this._currentFolder, item, this._copiedItems.IsCut);
                        if(this._copiedItems.IsCut)
                        {
                            this.DeleteSingleItem(item);
                        }
                    }
                    else
                    {
                        this._service.Copy(item, this._currentFolder);
                        if(this._copiedItems.IsCut)
                        {
                            this.DeleteSingleItem(item);
                        }
                    }
                    this.RaisePropertyChanged("CurrentFolderContent");
                }
            }
            catch (System.Exception e)
            {
                // The error is shown only after the cursor has been restored.
                errorMessage = String.Format("Device error: {0}", e.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Reached after every attempt that got past the path check, successful or not, so one
            // copy pastes only once.
            this._copiedItems = null;
            this.PasteItemsCommand.RaiseCanExecuteChanged();
            if (!String.IsNullOrEmpty(errorMessage))
            {
                MessageBox.Show(errorMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// Recursively recreates folderToCopy under parent with the same name and copies each label
        /// into it. With DeleteCopied, each child is deleted right after it is copied, and
        /// PasteItems then deletes the emptied top folder itself.
        /// </summary>
        void CopyFolder(TsFolderItem parent, TsFolderItem folderToCopy, bool DeleteCopied)
        {
            if (!folderToCopy.IsFolder)
            {
                // PasteItems calls this only for folders.
                throw new InvalidOperationException("invalid use of CopyFolder method");
            }
            TsFolderItem newFolder = parent.CreateNewFolder(folderToCopy.Name);
            // A snapshot, because a cut deletes each child from the list that Items walks.
            foreach (TsFolderItem item in new List<TsFolderItem>(folderToCopy.Items))
            {
                if (item.IsFolder)
                {
                    this.CopyFolder(newFolder, item, DeleteCopied);
                }
                else
                {
                    this._service.Copy(item, newFolder);
                }
                if (DeleteCopied)
                {
                    this.DeleteSingleItem(item);
                }
            }
        }

        /// <summary>
        /// Shows the localized disconnect message itself, so a caller only has to return on false.
        /// </summary>
        private bool checkPrinterConnection()
        {
			bool deviceConnected = true; 
            if (!_service.IsDeviceConnected())
            {
                MessageBox.Show(Localization_Resources.TSFileManagerLoc.PrinterDisconnectedError,
                Localization_Resources.TSFileManagerLoc.PrinterDisconnectedErrorMessageTitle, 
                    MessageBoxButton.OK, MessageBoxImage.Stop);
				deviceConnected =  false;
            }
            return deviceConnected;
        }
        /// <summary>
        /// Runs in the constructor before any command is read. UpdateUICommands and
        /// OnSelectedItemsChanged use these properties and would fail if they were still null.
        /// </summary>
        private void InitCommands()
        {
            CreateOneLevelDownCommand();
            CreateOneLevelUpCommand();
            CreateDeleteCommand();
            CreateNewFolderCommand();
            CreateBeginEditItemNameCommand();
            CreateRenameItemCommand();
            CreateCutItemsCommand();
            CreateCopyItemsCommand();
            CreatePasteItemsCommand();
        }

        /// <summary>
        /// Ignores the args. Any change to the selection refreshes the SelectedItems bindings and
        /// the delete, cut and copy commands.
        /// </summary>
        private void OnSelectedItemsChanged(NotifyCollectionChangedEventArgs args)
        {
            this.RaisePropertyChanged("SelectedItems");
            this.DeleteCommand.RaiseCanExecuteChanged();
            this.CutItemsCommand.RaiseCanExecuteChanged();
            this.CopyItemsCommand.RaiseCanExecuteChanged();
        }
	}
}
