// Stands in for the OlTrans2Lib COM server (Outlook contact translator): the folders and contacts of one
// in-memory Outlook profile, contacts being the Office stand-in's ContactItem. No Outlook runs here.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;

namespace OlTrans2Lib
{
    public delegate void LogStatusEventHandler(string message, int error);
    public delegate void NotifyContactsTotalEventHandler(int contactsTotal);
    public delegate void NotifyContactReadEventHandler(int index, string name, string fileAs, string address, string company, out int flag);

    /// <summary>A folder of the profile; contacts folders hold contacts.</summary>
    public class OlFolder
    {
        public string Id, StoreId, ParentId, Name;
        public bool IsContactsFolder;
        public DateTime LastModified = DateTime.Now;
        public readonly List<ContactItem> Contacts = new List<ContactItem>();
    }

    public class HasChildFoldersIndexer
    {
        readonly OlTranslatorEx _owner;
        internal HasChildFoldersIndexer(OlTranslatorEx owner) { _owner = owner; }
        public bool this[string entryId, string storeId] { get { return _owner.Children(entryId, storeId).Any(); } }
    }

    public class OlTranslatorEx
    {
        public const string Store = "Personal Folders";

        /// <summary>The profile's folders: the root and its Contacts folder to start with.</summary>
        public static readonly List<OlFolder> Folders = new List<OlFolder>
        {
            new OlFolder { Id = "root", StoreId = Store, Name = Store },
            new OlFolder { Id = "contacts", StoreId = Store, ParentId = "root", Name = "Contacts", IsContactsFolder = true }
        };

        string _lastError = string.Empty;

        public event LogStatusEventHandler LogStatus;
        public event NotifyContactsTotalEventHandler NotifyContactsTotal;
        public event NotifyContactReadEventHandler NotifyContactRead;

        public bool IsInit { get; private set; }
        public bool HasActiveWindow { get { return false; } }
        public HasChildFoldersIndexer HasChildFolders { get { return new HasChildFoldersIndexer(this); } }

        /// <summary>True for a contacts folder.</summary>
        public bool this[string entryId, string storeId] { get { return Find(entryId, storeId).IsContactsFolder; } }

        public void InitOutlook(string profile)
        {
            IsInit = true;
            if (LogStatus != null)
                LogStatus("InitOutlook " + profile, 0);
        }

        public void UnInitOutlook() { IsInit = false; }
        public void CloseApp() { IsInit = false; }
        public void GetLastError(out string lastError) { lastError = _lastError; }

        public void GetDefaultContactsFolder(out string folderName, out string folderStore, out string folderId)
        {
            var folder = Folders.First(f => f.IsContactsFolder);
            folderName = folder.Name;
            folderStore = folder.StoreId;
            folderId = folder.Id;
        }

        public void FolderHasContacts(string folderId, string storeId, out bool folderValid, out bool hasContacts)
        {
            var folder = Folders.FirstOrDefault(f => f.Id == folderId && f.StoreId == storeId);
            folderValid = folder != null && folder.IsContactsFolder;
            hasContacts = folderValid && folder.Contacts.Count > 0;
        }

        public void GetContactsInFolder(string folderId, string storeId, out Array contactIds, out Array contactNames)
        {
            var contacts = Find(folderId, storeId).Contacts;
            contactIds = contacts.Select((c, i) => folderId + "/" + i).ToArray();
            contactNames = contacts.Select(c => c.FullName).ToArray();
        }

        /// <summary>Raises the total, then one notification per contact until a handler sets flag 1.</summary>
        public void ReadContactsInFolder(string folderId, string storeId)
        {
            var contacts = Find(folderId, storeId).Contacts;
            if (NotifyContactsTotal != null)
                NotifyContactsTotal(contacts.Count);
            for (int i = 0; i < contacts.Count && NotifyContactRead != null; i++)
            {
                int flag;
                NotifyContactRead(i + 1, contacts[i].FullName, contacts[i].FullName, contacts[i].MailingAddress, contacts[i].CompanyName, out flag);
                if (flag == 1)
                    break;
            }
        }

        public void GetFolders(string entryId, string storeId, out Array childFolderIds, out Array childFolderStores, out Array childFolderNames)
        {
            Split(Children(entryId, storeId).ToList(), out childFolderIds, out childFolderStores, out childFolderNames);
        }

        public void GetFoldersOfContact(string entryId, string storeId, out Array childFolderIds, out Array childFolderStores, out Array childFolderNames)
        {
            Split(Children(entryId, storeId).Where(f => f.IsContactsFolder).ToList(), out childFolderIds, out childFolderStores, out childFolderNames);
        }

        /// <summary>Contacts folders, and folders that have contacts folders below them.</summary>
        public void GetFoldersOfContactOrIsParent(string entryId, string storeId, out Array childFolderIds, out Array childFolderStores, out Array childFolderNames)
        {
            Split(Children(entryId, storeId).Where(HoldsContacts).ToList(), out childFolderIds, out childFolderStores, out childFolderNames);
        }

        public void GetParentFolder(string entryId, string storeId, out string parentId, out string parentStore)
        {
            var folder = Find(entryId, storeId);
            parentId = folder.ParentId ?? string.Empty;
            parentStore = folder.ParentId != null ? folder.StoreId : string.Empty;
        }

        public void CreateNewFolder(string parentId, string parentStore, string folderName, out string folderId, out string folderStore)
        {
            Find(parentId, parentStore);
            var folder = new OlFolder { Id = Guid.NewGuid().ToString("N"), StoreId = parentStore, ParentId = parentId, Name = folderName, IsContactsFolder = true };
            Folders.Add(folder);
            folderId = folder.Id;
            folderStore = folder.StoreId;
        }

        public void HasNamedFolder(string parentId, string parentStore, string folderName, out bool hasFolder)
        {
            hasFolder = Children(parentId, parentStore).Any(f => f.Name == folderName);
        }

        public void FolderLastModified(string entryId, string storeId, out DateTime lastModified, out int numOfContacts)
        {
            var folder = Find(entryId, storeId);
            lastModified = folder.LastModified;
            numOfContacts = folder.Contacts.Count;
        }

        internal IEnumerable<OlFolder> Children(string entryId, string storeId)
        {
            return Folders.Where(f => f.ParentId == entryId && f.StoreId == storeId);
        }

        bool HoldsContacts(OlFolder folder)
        {
            return folder.IsContactsFolder || Children(folder.Id, folder.StoreId).Any(HoldsContacts);
        }

        OlFolder Find(string entryId, string storeId)
        {
            var folder = Folders.FirstOrDefault(f => f.Id == entryId && f.StoreId == storeId);
            if (folder == null)
            {
                _lastError = "Folder not found: " + entryId;
                throw new ArgumentException(_lastError);
            }
            return folder;
        }

        static void Split(List<OlFolder> folders, out Array ids, out Array stores, out Array names)
        {
            ids = folders.Select(f => f.Id).ToArray();
            stores = folders.Select(f => f.StoreId).ToArray();
            names = folders.Select(f => f.Name).ToArray();
        }
    }
}
