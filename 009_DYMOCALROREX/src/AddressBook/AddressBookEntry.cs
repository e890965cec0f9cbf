using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace DYMO.CALROREX.AddressBook
{
    /// <summary>
    /// Where the entries of an address book come from.
    /// </summary>
    public enum AddressBookFormat
    {
        Dymo,
        Outlook
    }

    /// <summary>
    /// How the "file as" name of an imported address is built from its first line.
    /// </summary>
    public enum AddressBookFileAsSort
    {
        AddressBookFileAsSortFirstName,
        AddressBookFileAsSortLastName
    }

    /// <summary>
    /// Sender is the Outlook helper or loader; param is the contact count, an AddressBookEntry or null.
    /// </summary>
    public delegate void ReadOutlookContactsNotificationHandler(object sender, object param);

    public delegate void UpdateContactsReadDelegate(int progressPercent, string progressDescription);

    /// <summary>
    /// A source of address book entries.
    /// </summary>
    public interface IAddressBookAdapter
    {
        AddressBookFormat Format { get; }
        bool IsDataList { get; }
        bool IsSample { get; }
        void Load(AddressCollection collection);
        bool Loaded { get; }
    }

    /// <summary>
    /// One address (or data record) of a book: Value is the text put on the label, Header the
    /// "file as" name the list is sorted by.
    /// </summary>
    public class AddressBookEntry : INotifyPropertyChanged
    {
        private string _value;
        private string _header;
        private readonly bool _isAddress;
        private List<string> _namePermutations;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The header starts as the first name permutation (the first line for data).
        /// </summary>
        public AddressBookEntry(string value, bool isAddress)
        {
            _value = value ?? string.Empty;
            _isAddress = isAddress;
            _header = NamePermutations.FirstOrDefault() ?? string.Empty;
        }

        public string Value
        {
            get { return _value; }
            set { _value = value ?? string.Empty; _namePermutations = null; OnPropertyChanged("Value"); }
        }

        public string Header
        {
            get { return _header; }
            set { _header = value ?? string.Empty; OnPropertyChanged("Header"); }
        }

        public bool IsAddress
        {
            get { return _isAddress; }
        }

        public List<string> NamePermutations
        {
            get
            {
                if (_namePermutations == null)
                    _namePermutations = AddressEntryBuilder.GetNamePermutations(_value, _isAddress);
                return _namePermutations;
            }
        }

        /// <summary>
        /// Case-insensitive search of the words in the header and the text: all of them or any.
        /// </summary>
        public bool Matches(IEnumerable<string> words, bool matchAll)
        {
            Func<string, bool> found = w => _value.IndexOf(w, StringComparison.CurrentCultureIgnoreCase) >= 0
                || _header.IndexOf(w, StringComparison.CurrentCultureIgnoreCase) >= 0;
            var list = words.Where(w => !string.IsNullOrEmpty(w)).ToList();
            if (list.Count == 0)
                return true;
            return matchAll ? list.All(found) : list.Any(found);
        }

        public override string ToString()
        {
            return _header;
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// The entries of the open book, kept in "file as" order.
    /// </summary>
    public class AddressCollection : ObservableCollection<AddressBookEntry>
    {
        protected override void InsertItem(int index, AddressBookEntry item)
        {
            int i = 0;
            while (i < Count && string.Compare(this[i].Header, item.Header, StringComparison.CurrentCultureIgnoreCase) <= 0)
                i++;
            base.InsertItem(i, item);
        }

        /// <summary>
        /// Puts an entry whose header changed back into its place.
        /// </summary>
        public void Resort(AddressBookEntry entry)
        {
            if (Remove(entry))
                Add(entry);
        }

        public IEnumerable<AddressBookEntry> Search(string pattern, bool matchAll)
        {
            string[] words = (pattern ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return this.Where(e => e.Matches(words, matchAll));
        }
    }

    /// <summary>
    /// An address book file (.ABX): XML, one Entry element per address, its text the address and
    /// its FileAs attribute the header.
    /// </summary>
    public class AddressBookFileAdapter : IAddressBookAdapter
    {
        private const string RootTag = "AddressBook";
        private const string EntryTag = "Entry";
        private readonly string _fileName;
        private bool _isDataList;
        private bool _loaded;

        public AddressBookFileAdapter(string fileName)
        {
            _fileName = fileName;
        }

        public string FileName
        {
            get { return _fileName; }
        }

        public AddressBookFormat Format
        {
            get { return AddressBookFormat.Dymo; }
        }

        public bool IsDataList
        {
            get { return _isDataList; }
        }

        /// <summary>
        /// A book shipped in the program folder.
        /// </summary>
        public bool IsSample
        {
            get { return Path.GetFullPath(_fileName).StartsWith(App.AppFolder, StringComparison.OrdinalIgnoreCase); }
        }

        public bool Loaded
        {
            get { return _loaded; }
        }

        /// <summary>
        /// Throws when the file is missing or is not an address book.
        /// </summary>
        public void Load(AddressCollection collection)
        {
            var doc = new XmlDocument();
            doc.Load(_fileName);
            if (doc.DocumentElement == null || doc.DocumentElement.Name != RootTag)
                throw new InvalidDataException(string.Format("'{0}' is not an address book", _fileName));
            _isDataList = doc.DocumentElement.GetAttribute("IsData") == "true";
            foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName(EntryTag))
            {
                var entry = new AddressBookEntry(element.InnerText, !_isDataList);
                if (element.HasAttribute("FileAs"))
                    entry.Header = element.GetAttribute("FileAs");
                collection.Add(entry);
            }
            _loaded = true;
        }

        public void Save(IEnumerable<AddressBookEntry> entries)
        {
            Save(_fileName, _isDataList, entries);
        }

        public static AddressBookFileAdapter Create(string fileName, bool isDataList)
        {
            Save(fileName, isDataList, new AddressBookEntry[0]);
            return new AddressBookFileAdapter(fileName) { _isDataList = isDataList, _loaded = true };
        }

        public static void Save(string fileName, bool isDataList, IEnumerable<AddressBookEntry> entries)
        {
            var doc = new XmlDocument();
            var root = doc.CreateElement(RootTag);
            root.SetAttribute("IsData", isDataList ? "true" : "false");
            doc.AppendChild(root);
            foreach (var entry in entries)
            {
                var element = doc.CreateElement(EntryTag);
                element.SetAttribute("FileAs", entry.Header);
                element.InnerText = entry.Value;
                root.AppendChild(element);
            }
            // \r is written as an entity so the line breaks of the addresses survive the load.
            using (var writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize }))
                doc.Save(writer);
        }
    }
}
