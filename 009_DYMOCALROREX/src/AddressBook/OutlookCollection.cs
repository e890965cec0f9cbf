/*
 * AddressBookOutlookLoader holds address entries that a caller pushes in with AddEntry, and copies
 * them into an AddressCollection when Load runs; Loaded stays false until that first copy
 * finishes. Entries must therefore be added before Load if the collection is to receive them. Both
 * adapters report the Outlook format and are neither data lists nor samples.
 * AddressBookOutlookAdapter holds no entries of its own and always reports itself as loaded.
 */
using System.Collections.Generic;
using System.Linq;
using DYMO.Common;

namespace DYMO.CALROREX.AddressBook
{
    /// <summary>
    /// AddressBookOutlookLoader class is an adapter for 'Outlook' address book.
    /// The class content the address entries from the specific 'contact' folder.
    /// </summary>
    public class AddressBookOutlookLoader : IAddressBookAdapter
    {
        private string _outlookFolderName;
        private bool _loaded;
        /// <summary>
        /// Entries stay here after Load and the list is never cleared, so each further Load call
        /// adds the same entries to the collection again.
        /// </summary>
        private readonly List<AddressBookEntry> _contacts;

        public AddressBookOutlookLoader(string outlookFolderName)
        {
            _contacts = new List<AddressBookEntry>();
            _outlookFolderName = outlookFolderName;
            _loaded = false;
        }

        public AddressBookFormat Format
        {
            get { return AddressBookFormat.Outlook; }
        }

        public string FolderName
        {
            get { return _outlookFolderName; }
        }

        public bool IsDataList
        {
            get { return false; }
        }

        public bool IsSample
        {
            get { return false; }
        }

        public void Load(AddressCollection collection)
        {
            foreach (AddressBookEntry entry in _contacts)
            {
                collection.Add(entry);
            }
            // Set only after every entry has been copied; if collection.Add throws partway
            // through, Loaded stays false.
            _loaded = true;
        }

        public bool Loaded
        {
            get { return _loaded; }
        }

        /// <summary>
        /// An entry added after Load reaches a collection only on a later Load call.
        /// </summary>
        public void AddEntry(AddressBookEntry entry)
        {
            _contacts.Add(entry);
        }
    }

    /// <summary>
    /// AddressBookOutlookAdapter class is an adapter for 'Outlook' address book.
    /// </summary>
    public class AddressBookOutlookAdapter : IAddressBookAdapter
    {
        public AddressBookOutlookAdapter()
        {
        }

        public AddressBookFormat Format
        {
            get { return AddressBookFormat.Outlook; }
        }

        public bool IsDataList
        {
            get { return false; }
        }

        public bool IsSample
        {
            get { return false; }
        }

        public void Load(AddressCollection collection)
        {
        }

        public bool Loaded
        {
            get { return true; }
        }
    }
}
