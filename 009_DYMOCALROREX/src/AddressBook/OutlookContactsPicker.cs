using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Xml;
using DYMO.Common;


namespace DYMO.CALROREX.AddressBook
{
    /// <summary>
    /// A contacts folder identified by folder ID and store ID; the name and parent name are for
    /// display and lookup.
    /// </summary>
    public class OutlookFolder : IComparable
    {
        private bool _defaultFolder = false;
        private bool _isduplicated  = false;
        private string _name        = string.Empty;
        private string _folderId    = string.Empty;
        private string _storeId     = string.Empty;
        private string _parentName  = string.Empty;

        public OutlookFolder()
        {
        }

        public OutlookFolder(string name, string folderId, string storeId, string ParentName)
        {
            _name       = name;
            _folderId   = folderId;
            _storeId    = storeId;
            _parentName = ParentName;
        }

        #region Operational Properties
        /// <summary>
        /// IsFolder has to be True to perform this Folder has to have
        /// a setup folder ID string and a setup store ID
        /// </summary>
        public bool IsFolderValid
        {
            // Both IDs are required; a folder read from an incomplete cache entry can have empty
            // IDs and is invalid.
            get { return !String.IsNullOrEmpty(_folderId) && !String.IsNullOrEmpty(_storeId);  }
        }

        /// <summary>
        /// True if this is the default contacts folder
        /// </summary>
        public bool IsDefaultContacts
        {
            get { return _defaultFolder; }
            set { _defaultFolder = value; }
        }

        public bool Duplicated
        {
            set { _isduplicated = value; }
        }

        /// <summary>
        /// The Outlook Folder ID for this contact
        /// </summary>
        public string ID
        {
            get { return _folderId; }
        }

        /// <summary>
        /// The Store ID for this contat
        /// </summary>
        public string Store
        {
            get { return _storeId; }
        }

        /// <summary>
        /// Outlook Folder human-readable name
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The name of the parent which contains this folder
        /// </summary>
        public string ParentName
        {
            get { return _parentName; }
        }

        public string FullName
        {
            get 
            { 
                // Qualifies the name with its parent only when there is one; a top-level folder
                // shows its bare name.
                return _parentName != string.Empty 
                    ? string.Format(Properties.Resources.ABOutlookFolderFullName, _name, _parentName)
                    : _name; 
            }
        }

        #endregion

        #region Overriden Methods
        /// <summary>
        /// This overriden method outputs the folder name for this contacts
        /// </summary>
        public override string ToString()
        {
            // The default folder label overrides the duplicate label, so a duplicated default
            // folder still shows only its own name.
            if (_defaultFolder)
                return string.Format("{0} ({1})", _name, Properties.Resources.ABOutlookDefaultFolder);
            return _isduplicated == true 
                      ? FullName
                      : _name;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// CompareTo - implements IComparable interface for this class. 
        /// </summary>
        /// <param name="other">Another object to compare this OutlookContactFolder</param>
        /// <returns>
        /// Negative number if this folder is less then the other, 
        /// Positive number  if this OutlookFolder is greater the the other object,
        /// and 0 if they are equal.
        /// </returns>
        /// <remarks>Two OutlookFolders are considered to be equal if Folder ID matches for each other.</remarks>
        public int CompareTo(object other)
        {
            // Comparing with a folder uses the folder ID, but comparing with a string uses the
            // display name; AddItem relies on the string form to find same-named folders.
            if (other is OutlookFolder)
                return _folderId.CompareTo(((OutlookFolder)other)._folderId);
            else if (other is string)
                return _name.CompareTo((string)other);
            else
                throw new ArgumentException("OutlookFolder::IComparable object is not an 'OutlookFolder' or string");
        }

        public void Save(DYMO.Common.XmlComposer xmlComposer)
        {
            xmlComposer.Add("FolderName", _name);
            xmlComposer.Add("ParentFolderName", _parentName);
            xmlComposer.Add("StoreID", _storeId);
            xmlComposer.Add("FolderID", _folderId);
            xmlComposer.Add("Default", _defaultFolder);
            xmlComposer.Add("Duplicated", _isduplicated);
        }

        public static OutlookFolder Load(DYMO.Common.XmlRetriever xmlRetriver)
        {
            // The argument order differs from the element order: the name, the folder ID, the
            // store ID, then the parent name, matching the constructor.
            OutlookFolder folder = new OutlookFolder(       
                xmlRetriver.AsString("FolderName"),       
                xmlRetriver.AsString("FolderID"),
                xmlRetriver.AsString("StoreID"),
                xmlRetriver.AsString("ParentFolderName"));

            folder.IsDefaultContacts = xmlRetriver.AsBool("Default", false);
            folder.Duplicated 		 = xmlRetriver.AsBool("Duplicated", false);
            return folder;
        }
        #endregion
    }

    /// <summary>
    /// LoadStatusInfo defines outlook folder load status.
    /// </summary>
    public enum LoadStatusInfo
    { 
        /// <summary>
        /// Outlook folder load in progress
        /// </summary>
        FolderLoadInProgress,

        /// <summary>
        /// All folders loaded successfully
        /// </summary>
        FoldersLoadCompleted,

        /// <summary>
        /// Outlook folders load aborted
        /// </summary>
        FoldersLoadAborted,

        /// <summary>
        /// Outlook folder load failed
        /// </summary>
        FoldersLoadFailed,

        /// <summary>
        /// Set when the list came from the local cache file rather than a live scan; IsLoaded
        /// counts it as loaded.
        /// </summary>
        FoldersLoadedCached
        
    }

    public class OutlookFoldersLoadResult 
    {
        LoadStatusInfo _statusInfo;

        public OutlookFoldersLoadResult(LoadStatusInfo info)
        {
            _statusInfo = info;
        }

        public LoadStatusInfo Status
        {
            get { return _statusInfo; }
        }
    }

    /// <summary>
    /// OutlookContactFoldersCollection implements a collection of 
    /// Contact folders in Microsoft Outlook. 
    /// </summary>
    /// <remarks>
    /// This class actually implements local cache for Outlook Folders loaded at a given time.
    /// There could be multiple thousands of Outlook Folders in corporate Outlook mailboxes, and we cannot afford
    /// to reload folders from Outlook every time user pops up 'Outlook Contact Picker'.
    /// </remarks>
    public class OutlookContactFoldersCollection 
    {
        /// <summary>
        /// Raised on the background thread, so a handler that touches the UI has to marshal to the
        /// dispatcher.
        /// </summary>
        public event AddressBookManager.AddressBookNotificationHandler OnOutlookFoldersLoaded;

        private  const int StatusNotLoaded   = -1;

        private  Thread _thread              = null;
        private  string _storageName         = string.Empty;
        private  List<OutlookFolder> _list   = new List<OutlookFolder>();
        private  object updateListLock	     = new object();
        private  int _selected               = -1;
        /// <summary>
        /// Static, so every instance shares one status; creating a new collection resets it to not
        /// loaded for all.
        /// </summary>
        private  static int _status;

        public OutlookContactFoldersCollection()
        {
            _storageName = string.Empty;
            _status = StatusNotLoaded;
        }

        /// <summary>
        /// Load status of this ContactFolder collection
        /// </summary>
        public LoadStatusInfo LoadStatus
        {
            // StatusNotLoaded is -1, which matches no LoadStatusInfo member, so the cast yields an
            // unnamed value before any load.
            get { return (LoadStatusInfo)_status; }
        }

        public bool IsLoaded
        {
            get { return (_status == (int)LoadStatusInfo.FoldersLoadCompleted || 
                          _status == (int)LoadStatusInfo.FoldersLoadedCached); }
        }

        public List<OutlookFolder> ContactFolders
        {
            get { return _list; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public int SelectedFolder
        {
            get { return _selected; }
        }

        /// <summary>
        /// Selects a folder in the collection by name.
        /// </summary>
        /// <param name="folder">An usual Outlook folder identified by name and ParentName.</param>
        /// <remarks>No actual selection in the UI is done here by instances of this class</remarks>
        public void SelectFolder(OutlookFolder folder)
        {
            int found = FindContactFolder(folder.Name, folder.ParentName);
            if (found >= 0)
            {
                _selected = found;
            }
        }

        /// <summary>
        /// Finds a index of Outlook folderfor a given name and parent Name
        /// </summary>
        /// <param name="name">Folder name to look for</param>
        /// <param name="parentName">Parent folder name to look for</param>
        public int FindContactFolder(string name, string parentName)
        {
            // The match is exact and ordinal on both names; a folder with the same name under
            // another parent is not found.
            return _list.FindIndex(f => f.Name.Equals(name) && f.ParentName.Equals(parentName));
        }

        /// <summary>
        /// Initializes Outlook Folders collection asynchronously. Call result event handler 
        /// to be notified about the result of the operation
        /// </summary>
        public void InitCollectionAsync()
        {
            // A new thread each call; the previous thread field is overwritten, so Cancel only
            // reaches the latest scan.
            _thread = new Thread(() => InitCollection());
            _thread.Start();
        }

        /// <summary>
        /// Initializes a collection of outlook folders available for this user.
        /// This method has a throw clause.
        /// </summary>
        private void InitCollection()
        {
            string profile = string.Empty;					
            Util.GetOutlookProfiles(ref profile);

            //
            // Any exceptions are possible here. Specific error processimg has to be done before using this class
            // 
            OutlookHelper helper = new OutlookHelper(profile);

            //
            // We are doing this in order to address specific user situation. 
            // This call below causes 'Outlook security dialog' box to popup where user allowed to select a "time-out" period. 
            // For Outlook "security" reasons if user selects 0 minutes time-out, every time we attempt to access Outlook
            // object model will popup another security dialog box asking user for permission.
            //
            string DefaultContactsName = String.Empty;
            string DefaultContactsParent = String.Empty;
            string DefaultContactsID = String.Empty;
            int DefaultContactsListIdx = -1;

            // The status is switched to in progress before Outlook is activated, so observers see
            // progress while the security prompt may be shown.
            Interlocked.Exchange(ref _status, (int)LoadStatusInfo.FolderLoadInProgress);
            System.Collections.Generic.List<OutlookFolder> _newlist = new System.Collections.Generic.List<OutlookFolder>();
            // On failure the handler is notified here, as it is for failures caught below.
            if( helper.ActivateOutlook() == false )
            {
                helper.Dispose();
                Trace.TraceWarning("Outlook folders scan fails - exiting thread proc");
                Interlocked.Exchange(ref _status, (int)LoadStatusInfo.FoldersLoadFailed);

                if (OnOutlookFoldersLoaded != null)
                    OnOutlookFoldersLoaded(new OutlookFoldersLoadResult(LoadStatusInfo.FoldersLoadFailed));

                return;
            }

            try
            {
                // Folders go into a new list so readers keep the old list until the swap below.
                EnumFoldersPickContacts(helper, _newlist, string.Empty, string.Empty, string.Empty, string.Empty);

                if (helper.GetDefaultContactsFolder(out DefaultContactsName, out DefaultContactsParent, out DefaultContactsID))
                {
                    // The default folder is matched by name and ID only; the parent name returned
                    // here is not used.
                    DefaultContactsListIdx = _newlist.FindIndex(f => f.Name.Equals(DefaultContactsName) &&
                                                                     f.ID.Equals(DefaultContactsID) == true);

                    if (DefaultContactsListIdx >= 0)
                        _newlist[DefaultContactsListIdx].IsDefaultContacts = true;
                }

                // Make an Atomic exchange n the list
                lock (updateListLock)
                {
                    _list = _newlist;
                    _selected = DefaultContactsListIdx >= 0 
                        ? DefaultContactsListIdx
                        :_list.Count > 0 ? 0 : -1;			  
                }

                Interlocked.Exchange(ref _status, (int)LoadStatusInfo.FoldersLoadCompleted);

                if (OnOutlookFoldersLoaded != null)
                    OnOutlookFoldersLoaded(new OutlookFoldersLoadResult(LoadStatusInfo.FoldersLoadCompleted));
            }
            catch (ThreadAbortException)
            {
                Trace.TraceWarning
                    ("Loading Outlook folders thread is aborted");
                Interlocked.Exchange(ref _status, (int)LoadStatusInfo.FoldersLoadAborted);
                // ResetAbort stops the abort from rethrowing so the finally block and the trace
                // below run to the end.
                Thread.ResetAbort();
            }
            catch (Exception)
            {
                Trace.TraceError
                    ("Loading Outlook folders failed");
                Interlocked.Exchange(ref _status, (int)LoadStatusInfo.FoldersLoadFailed);

                if (OnOutlookFoldersLoaded != null)
                    OnOutlookFoldersLoaded(new OutlookFoldersLoadResult(LoadStatusInfo.FoldersLoadFailed));
            }
            finally
            {
                helper.Dispose();
            }

            Trace.TraceInformation("Outlook folders scan completed");
        }

        /// <summary>
        /// Cancel collection initialization if it is running
        /// </summary>
        public void Cancel()
        {
            if (_thread == null)
                return;

            Trace.TraceInformation("Aborting Outlook folders scan thread; Thread.IsAlive={0}", _thread.IsAlive);
            if (_thread.IsAlive)
            {
                // Abort raises ThreadAbortException inside InitCollection, which records the
                // aborted status.
                _thread.Abort();
            }
        }

        /// <summary>
        /// Save current contents of this cached collection.
        /// </summary>
        public void Save()
        {
            // Only a completed scan or a loaded cache is written, so a partial list never replaces
            // the file.
            if (!IsLoaded)
            {
                Trace.TraceError("Attempt to save Outlook Folders not completely loaded. Status Info={0}", _status);
                return;
            }

            string storageName = GetCachedCollectionStorageName();
            if (storageName == string.Empty)
            {
                Trace.TraceError("OutlookContactFoldersCollection::Save - Unable to create a cached storage name for Outlook folders collection");
                return;
            }


            bool retval = false;
            // FileMode.Create truncates an existing cache before writing, so a failed write leaves
            // a damaged file behind.
            using (System.IO.FileStream stream = new System.IO.FileStream(storageName, FileMode.Create))
            {
                try
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    using (XmlWriter writer = XmlWriter.Create(stream, settings))
                    {
                        XmlDocument document = CreateFoldersCollectionXmlDocument();
                        document.Save(writer);
                    }
                    retval = true;
                }
                catch (Exception)
                {
                    Trace.TraceError("Unable to serialize loaded outlook folders. Storage name={0}", storageName);
                    retval = false;
                }
            }

            if(retval)
            {
                // The storage name is remembered only after a successful write, so GetStorageName
                // stays empty until then.
                _storageName = storageName;
            }
        }

        /// <summary>
        /// Loads contents of a Outlook Contact folders from the local cache. The expectation is that _list content will be empty
        /// before calling this method. Otherwise there will be duplicate entries.
        /// </summary>
        /// <returns>true if the content was loaded into the collection.</returns>
        public bool LoadCachedFoldersList()
        {
            // Loading is allowed only from the not-loaded state, because LoadContent appends and
            // would duplicate entries.
            if (_status != StatusNotLoaded)
            {
                Trace.TraceError("OutlookContactFoldersCollection::LoadCachedFoldersList. Unnecessary loading cached folders list. Current status={0}", _status);
                return false;
            }

            string storageName = GetCachedCollectionStorageName();
            if (storageName == string.Empty)
            {
                Trace.TraceError("OutlookContactFoldersCollection::LoadCachedFoldersList - Unable to create a cached storage name for Outlook folders collection");
                return false;
            }

            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // Fragment conformance lets the reader accept the file without requiring a full
            // document declaration.
            readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
            readerSettings.IgnoreComments   = true;

            bool retval = false;
            try
            {
                using (XmlReader reader = XmlReader.Create(storageName, readerSettings))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(reader);
                    LoadContent(doc);
                    reader.Close();
                }
                retval = true;
            }
            catch (Exception)
            {
                Trace.TraceError("OutlookContactFoldersCollection::LoadCachedFoldersList - Unable to load cached outlook folders. Storage name={0}", storageName);
                retval = false;
            }

            if (retval)
            {
                // The cached status is set only after the whole file parsed; a partial parse can
                // still leave entries appended to the list.
                _status = (int)LoadStatusInfo.FoldersLoadedCached;
            }

            return retval;
        }

        /// <summary>
        /// Returns a name of a folder containing locally cached outlook folders collection
        /// </summary>
        public string GetStorageName()
        {
            return _storageName;
        }

        #region Private methods

        /// <summary>
        /// Same-named folders are all flagged as duplicated, so each shows its parent in ToString;
        /// for example two "Contacts" folders both become full names.
        /// </summary>
        private static int AddItem(List<OutlookFolder> coll, string name, string id, string storeId, string parentName)
        {
            Trace.TraceInformation("OutlookContactFoldersCollection. Found folder '{0}' in '{1}'",name, parentName);

            //
            // Mark certain folders that could be duplicated in the list
            // 
            List<OutlookFolder> found = coll.FindAll(f => f.CompareTo(name) == 0);
            
            OutlookFolder newfolder = new OutlookFolder(name, id, storeId, parentName);
            coll.Add(newfolder);

            if (found.Count > 0)
            {
                foreach (OutlookFolder f in found)
                    f.Duplicated = true;

                newfolder.Duplicated = true;
            }
            return coll.Count;
        }

        private static void EnumFoldersPickContacts(OutlookHelper Helper, List<OutlookFolder> coll, string Name, string FolderId, string StoreId, string ParentName)
        {
            // The root call has an empty ID and is never tested as a contacts folder; only its
            // children are.
            if (FolderId != string.Empty)
            {
                if (Helper.IsContactsFolder(FolderId, StoreId))
                    AddItem(coll, Name, FolderId, StoreId, ParentName);
            }


            if (Helper.HasChildFolders(FolderId, StoreId))
            {
                Array SubFoldersId, SubFoldersStoreId, SubFoldersName;
                // Top-level folders come from GetFolders, and nested folders from
                // GetFoldersOfContact.
                if (Name == string.Empty)
                    Helper.GetFolders(FolderId, StoreId, out SubFoldersId, out SubFoldersStoreId, out SubFoldersName);
                else
                    Helper.GetFoldersOfContact(FolderId, StoreId, out SubFoldersId, out SubFoldersStoreId, out SubFoldersName);

                if (SubFoldersId == null)
                    return;
                for (int i = 0; i < SubFoldersId.Length; i++)
                {
                    // The current folder name becomes the children's parent name, so only the
                    // direct parent is recorded, not the full path.
                    EnumFoldersPickContacts(Helper, coll, (string)SubFoldersName.GetValue(i), (string)SubFoldersId.GetValue(i), (string)SubFoldersStoreId.GetValue(i), Name);
                }
            }
        }

        static private string GetCachedCollectionStorageName()
        {
            string profile = string.Empty;
            Util.GetOutlookProfiles(ref profile);
            string filename = string.Empty;

            // The cache file is named after the profile, for example "Work.xml" in the default
            // address book folder; with no profile, no name is made and saving or loading is
            // skipped.
            if (profile != string.Empty)
            {
                string filebody = string.Format("{0}.xml", profile);
                try
                {
                    filename = Path.Combine(AddressPanelHelper.GetDefaultAddressBookFolder(), filebody);
                }
                catch (Exception)
                {
                    Trace.TraceError("Failed to create cached outlook folders storage name.");
                    filename = string.Empty;
                }
            }

            return filename;
        }

        private XmlDocument CreateFoldersCollectionXmlDocument()
        {
            XmlDocument document = new XmlDocument();
            XmlElement rootElement = document.CreateElement("OutlookFolders"); 

            document.AppendChild(rootElement);
            XmlComposer composer = new XmlComposer(document.DocumentElement.NamespaceURI, document.DocumentElement, null);
            foreach (OutlookFolder folder in _list)
            {
                XmlElement elem = composer.Add("Folder");
                folder.Save(new XmlComposer(elem, composer));
            }

            return document;
        }

        /// <summary>
        /// Loads Outlook folders from the XmlDocument into this collection.
        /// </summary>
        public void LoadContent(XmlDocument document)
        {
            XmlRetriever retriever = new XmlRetriever(document.DocumentElement, null, null);
            if (retriever.Root == null)
            {
                return;
            }

            // Only element children become folders; text and other node kinds under the root are
            // skipped.
            foreach (XmlNode node in retriever.Root.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null)
                {
                    OutlookFolder folder 	= OutlookFolder.Load(new XmlRetriever(element, retriever));
                    _list.Add(folder);
                }
            }
        }
        #endregion
    }

    public class OutlookProgressUIData
    {
        Window _parent;
        AddressBookOutlookLoader _adapter;
        OutlookContactProgressDialog _progressDlg;
        /// <summary>
        /// Counts the contacts expected; starts at 0 and is set by the caller.
        /// </summary>
        int _contactsTotal;

        public OutlookProgressUIData(Window parent, AddressBookOutlookLoader adapter, OutlookContactProgressDialog progressDlg)
        {
            _parent = parent;
            _adapter = adapter;
            _progressDlg = progressDlg;
            _contactsTotal = 0;
        }

        public AddressBookOutlookLoader Adapter
        {
            get { return _adapter; }
        }

        public OutlookContactProgressDialog ProgressDlg
        {
            get { return _progressDlg; }
        }

        public int ContactsTotal
        {
            get { return _contactsTotal; }
            set { _contactsTotal = value; }
        }
    }
}
