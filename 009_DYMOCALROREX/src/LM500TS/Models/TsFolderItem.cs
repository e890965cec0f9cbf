/*
 * Models one node of a tree that mirrors the device's label file system. Each node holds a
 * PathInfo from NeptuneService and a list of children. A node adds itself to its parent's child
 * list in its constructor, so building a child is what places it in the tree. CreateRoot makes a
 * parentless top node, and CreateSubRoot hangs a named node under a root. Create, delete and
 * rename call NeptuneService first and then adjust the in-memory children, matching names
 * case-insensitively under the current culture. Size and content walks recurse down through
 * children, and cut/paste checks walk up through parents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using DYMO.CALROREX.Neptune;

namespace DYMO.CALROREX.LM500TS.Models
{
    public class TsFolderItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds files and folders in insertion order; Items reorders them for display, and
        /// FindSubItem, DeleteSubItem and RenameSubItem search it by name.
        /// </summary>
        private readonly List<TsFolderItem> _children = new List<TsFolderItem>();
        private readonly NeptuneService _service;
        private readonly PathInfo _pathInfo;
        private readonly TsFolderItem _parent;
        private readonly BitmapSource _clipart;
        private readonly TsFolderItemType _itemType;
        /// <summary>
        /// Holds the file name for regular nodes and the full path for root and sub-root nodes; a
        /// successful DisplayName rename replaces it.
        /// </summary>
        private string _name;
        /// <summary>
        /// Set only by the sub-root constructor; when non-empty it overrides Name for display and
        /// makes the DisplayName setter ignore renames.
        /// </summary>
        private string _displayName = string.Empty;

        //regular ctor
        public TsFolderItem(NeptuneService service, TsFolderItem parent, PathInfo info, BitmapSource clipart)
        {
            if (parent == null)
                throw new ArgumentNullException("parent folder cannot be null");
            if (service == null)
                throw new ArgumentNullException("must pass valid instance of NeptuneService");

            _service = service;
            _name = ComposeItemName(service, info.Path);
            _pathInfo = info;
            _parent = parent;
            _clipart = clipart;
            // A file with clipart becomes TsFile, a file without clipart becomes TsInclude, and a
            // non-file becomes TsFolder.
            _itemType = info.IsFile ? (clipart != null ? TsFolderItemType.TsFile 
                                                       : TsFolderItemType.TsInclude) 
                                    : TsFolderItemType.TsFolder;
            // The node registers itself in its parent here, so callers must not add it to the
            // parent again.
            _parent._children.Add(this);
        }

        //root folder ctor
        private TsFolderItem(NeptuneService service, PathInfo path, TsFolderItemType type)
        {
            _service = service;

            // The root keeps the full device path as its name and is attached to no parent, so
            // IsRoot is true.
            _name = path.Path;
            _pathInfo = path;

            _parent = null;
            _clipart = null;

            _itemType = type;
        }

        private TsFolderItem(NeptuneService service, PathInfo path, TsFolderItemType type, TsFolderItem root, string name)
        {
            _service = service;
            _pathInfo = path;
            _parent = root;
            _clipart = null;
            _name = path.Path;
            _displayName = name;
            _itemType = type;
            // Unlike the root, a sub-root is listed among its root's children, so IsRoot is false
            // and its size counts toward the root's size.
            _parent._children.Add(this);
        }

        /// <summary>
        /// factory method for creating root document folder instance
        /// </summary>
        /// <param name="service"></param>
        /// <param name="path"></param>
        /// <param name="type"></param>
        public static TsFolderItem CreateRoot(NeptuneService service, PathInfo path, TsFolderItemType type)
        {
            return new TsFolderItem(service, path, type);
        }

        public static TsFolderItem CreateSubRoot(NeptuneService service, TsFolderItem root, string name, PathInfo path, TsFolderItemType type)
        {
            return new TsFolderItem(service, path, type, root, name);
        }

        private static string ComposeItemName(NeptuneService service, string path)
        {
            return service.GetFileName(path);
        }

        /// <summary>
        /// Lazily yields folders first and then non-folders, keeping insertion order within each
        /// group; it reads _children live, so code that changes the tree while iterating must copy
        /// the sequence first.
        /// </summary>
        public IEnumerable<TsFolderItem> Items      
        {
            get
            {
                foreach (TsFolderItem item in _children)
                {
                    if (item.IsFolder)
                        yield return item;
                }

                foreach (TsFolderItem item in _children)
                {
                    if (!item.IsFolder)
                        yield return item;
                }
            }
        }

        public TsFolderItem Parent
        {
            get
            {
                return _parent;
            }
        }


        public string Name
        {
            get
            {
                return _name;
            }
        }

        public string DisplayName
        {
            get
            {
                if (!String.IsNullOrEmpty(_displayName))
                    return _displayName;
                return _name;
            }
            // Sub-roots, which have a non-empty display name, ignore the request. Otherwise the
            // parent checks the connection and name uniqueness and renames on the device, and only
            // on success is the local name replaced and a Name change raised. Parent must be
            // non-null here, so a root cannot be renamed this way.
            set
            {
                if (!String.IsNullOrEmpty(_displayName))
                    return;
                System.Diagnostics.Trace.TraceInformation("TsFolderItem model: request to change DisplayName: Old='{0}', New='{1}'", _displayName, value);

                if (Parent.RenameSubItem(_name, value))
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public DateTime Date
        {
            get
            {
                return _pathInfo.ModificationTime;
            }
        }

        /// <summary>
        /// A folder sums its children recursively through GetFolderContentSize; a file reports the
        /// size stored in its PathInfo.
        /// </summary>
        public int Size
        {
            get 
            {
                if (IsFolder)
                    return GetFolderContentSize();
                return _pathInfo.FileSize;
            }
        }

        public string FullPath
        {
            get
            {
                return _pathInfo.Path;
            }
        }

        public BitmapSource Clipart
        {
            get
            {
                return _clipart;
            }
        }

        public TsFolderItemType Type
        {
            get
            {
                return _itemType;
            }
        }

        /// <summary>
        /// A file is never empty; a folder is empty when it has no children loaded in the tree.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (!IsFolder)
                    return false;
                return _children.Count == 0;
            }
        }

        /// <summary>
        /// Reads the PathInfo rather than Type, so a root created with any TsFolderItemType counts
        /// as a folder only if its path is one.
        /// </summary>
        public bool IsFolder
        {
            get
            {
                return _pathInfo.IsFolder;
            }
        }

        public bool IsRoot
        {
            get
            {
                return _parent == null;
            }
        }

        /// <summary>
        /// Plain auto-property; setting it raises no PropertyChanged.
        /// </summary>
        public bool IsEditing { get; set; }

        public bool IsRecentlyPrintedLabelsFolder
        {
            get
            {
                return _itemType == TsFolderItemType.TsFolderPrintedLabels ;
            }
        }

        /// <summary>
        /// Create a new folder on device and add it to the child node list of this tree item
        /// </summary>
        /// <param name="baseName">the name of folder to start out with, will append a (#) to end to avoid naming conflicts</param>
        /// <returns>the item of the new TsFolderItem</returns>
        public TsFolderItem CreateNewFolder(String baseName)
        {
            // Appends a rising number until no child matches case-insensitively: if "Labels"
            // exists, the first retry is "Labels (2)", then "Labels (3)".
            String name = baseName;
            int i = 1;
            while (FindSubItem(name) != null)
                name = String.Format("{0} ({1})", baseName, i += 1);
            PathInfo node = _service.CreateNewFolder(this, name);
            // The folder is created on the device first; the new node then registers itself under
            // this folder through the regular constructor.
            return new TsFolderItem(_service, this, node, null);
        }

        private bool CompareNameNoCase(TsFolderItem f, string name)
        {
            return String.Compare(f.Name, name, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        private TsFolderItem FindSubItem(string subfolder_name)
        {
            return _children.Find(f => CompareNameNoCase(f, subfolder_name));
        }

        /// <summary>
        /// Delete this child with the specified name from our child node list
        /// </summary>
        /// <param name="item_name"></param>
        public void DeleteSubItem(string item_name)
        {
            // Matching ignores case; when no child matches, neither the device nor the tree is
            // touched.
            int idx = _children.FindIndex(f => CompareNameNoCase(f, item_name));
            
            if (idx != -1)
            {
                // Delete the item 
                _service.Delete(this, item_name);
                // Remove it from the tree
                _children.RemoveAt(idx);
            }
        }

        /// <summary>
        /// Delete all foldes and contents of this folder.
        /// </summary>
        /// <param name="folder"></param>
        private void DeleteAllContent(TsFolderItem folder)
        {
            // Items is copied because DeleteSubItem removes entries from the same child list, and
            // changing a List while it is being enumerated throws.
            List<TsFolderItem> childList = new List<TsFolderItem>( folder.Items) ;
            foreach (TsFolderItem item in childList)
            {
                if (item.IsFolder)
                {
                    // Each subfolder's contents are deleted depth-first before the subfolder
                    // itself.
                    DeleteAllContent(item);
                    folder.DeleteSubItem(item.Name);
                }
                else
                {
                    folder.DeleteSubItem(item.Name);
                }
            }
        }

        /// <summary>
        /// Delete all the contents of this folder item
        /// </summary>
        public void DeleteAllContent()
        {
            if (IsFolder)
            {
                DeleteAllContent(this);
            }
        }

        /// <summary>
        /// Indicates the item is a valid file, or folder that isn't the in printed or saved labels folders
        /// </summary>
        /// <returns>Return true if it is valid for moving or copying</returns>
        public bool AcceptsCutPasteOperations()
        {
            // Walks from this node up to the root and returns false if this node or any ancestor
            // is the saved labels or printed labels folder.
            bool ret = true;
            TsFolderItem item = this;
            while (item != null)
            {
                if ((item.Type == TsFolderItemType.TsFolderSavedLabels)
                    || (item.Type == TsFolderItemType.TsFolderPrintedLabels))
                {
                    ret = false;
                    break;
                }
                item = item.Parent;
            }

            return ret;
        }

        /// <summary>
        /// Rename one of our child nodes, error if it doesn't exist
        /// </summary>
        /// <param name="itemToRename"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public bool RenameSubItem(string itemToRename, string newName)
        {
            // With the device disconnected, the user sees an error box and nothing is renamed.
            if (!_service.IsDeviceConnected())
            {
                MessageBox.Show(
                     Resources.Localization_Resources.TSFileManagerLoc.PrinterDisconnectedError
                    , Resources.Localization_Resources.TSFileManagerLoc.PrinterDisconnectedErrorMessageTitle
                    , MessageBoxButton.OK
                    , MessageBoxImage.Error);
                return false;
            }
            // Find the matching item to rename
            int idx = _children.FindIndex(f => CompareNameNoCase(f, itemToRename));
            // Uniqueness is checked case-insensitively against this folder's children, so a
            // case-only change such as "Box" to "BOX" finds the item itself and returns false. The
            // child node's own name is updated by its DisplayName setter, not here.
            if (idx >= 0 && ValidateSubItemNameUnique(newName))//do not compare to itemToRename, new operation might be in different folder
            {
                _service.Rename(this, itemToRename, newName);
                return true;
            }
            return false;
        }

        // Compute the size of the folder from its childnode sizes
        public int GetFolderContentSize()
        {
            // Each child's Size recurses into subfolders, so the total covers the whole subtree.
            int size = 0;
            foreach (TsFolderItem item in _children)
                size += item.Size;
            return size;
        }

        //used to back User input Validation
        public bool ValidateSubItemNameUnique(string testName)
        {
            // True when no child has this name, ignoring case under the current culture.
            TsFolderItem exitem = FindSubItem(testName);
            if (exitem != null)
                return false;
            return true;
        }


        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        protected void RaisePropertyChanged(string property_name)
        {
            // The event is raised only when at least one handler is attached.
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property_name));
        }
    }
}
