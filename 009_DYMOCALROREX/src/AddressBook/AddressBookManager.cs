using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.AddressBook
{
    /// <summary>
    /// The address book shown in the address panel: its source and its entries.
    /// </summary>
    public class AddressBookManager
    {
        public delegate void AddressBookNotificationHandler(object result);

        private readonly AddressCollection _addresses = new AddressCollection();
        private IAddressBookAdapter _adapter;

        public AddressCollection Addresses
        {
            get { return _addresses; }
        }

        public IAddressBookAdapter Adapter
        {
            get { return _adapter; }
        }

        public string FileName
        {
            get { var file = _adapter as AddressBookFileAdapter; return file != null ? file.FileName : null; }
        }

        public bool IsDataList
        {
            get { return _adapter != null && _adapter.IsDataList; }
        }

        /// <summary>
        /// Replaces the shown entries with those of the adapter; on failure the panel is left empty
        /// and the exception goes to the caller.
        /// </summary>
        public void Load(IAddressBookAdapter adapter)
        {
            _adapter = adapter;
            _addresses.Clear();
            adapter.Load(_addresses);
        }

        public void Open(string fileName)
        {
            Load(new AddressBookFileAdapter(fileName));
        }

        public void CreateNew(string fileName, bool isDataList)
        {
            _adapter = AddressBookFileAdapter.Create(fileName, isDataList);
            _addresses.Clear();
        }

        /// <summary>
        /// Writes the entries back to the book file; other sources are not written.
        /// </summary>
        public void Save()
        {
            var file = _adapter as AddressBookFileAdapter;
            if (file != null)
                file.Save(_addresses);
        }

        public AddressBookEntry AddEntry(string value, string fileAs)
        {
            var entry = new AddressBookEntry(value, !IsDataList);
            if (!string.IsNullOrEmpty(fileAs))
                entry.Header = fileAs;
            _addresses.Add(entry);
            return entry;
        }

        public void UpdateEntry(AddressBookEntry entry, string value, string fileAs)
        {
            entry.Value = value;
            entry.Header = string.IsNullOrEmpty(fileAs) ? (entry.NamePermutations.FirstOrDefault() ?? string.Empty) : fileAs;
            _addresses.Resort(entry);
        }

        public void DeleteEntries(IEnumerable<AddressBookEntry> entries)
        {
            foreach (var entry in entries.ToList())
                _addresses.Remove(entry);
        }

        /// <summary>
        /// Adds one entry per row (the first row left out when it is the header) mapped through the
        /// import wizard's mapping; empty results are skipped. Returns the count added.
        /// </summary>
        public int ImportRows(DataTable table, DataMapping mapping, bool excludeHeader, AddressBookFileAsSort sort)
        {
            int added = 0;
            for (int i = excludeHeader ? 1 : 0; i < table.Rows.Count; i++)
            {
                string address = AddressEntryBuilder.MapFieldsIntoAddress(table.Rows[i], mapping);
                if (address.Length == 0)
                    continue;
                AddEntry(address, IsDataList ? null : AddressEntryBuilder.GetFileAs(address, sort));
                added++;
            }
            return added;
        }

        /// <summary>
        /// Writes the entries as CSV: the file-as name, then the address with its line breaks.
        /// </summary>
        public static void Export(string fileName, IEnumerable<AddressBookEntry> entries, bool utf8)
        {
            Func<string, string> quote = s => "\"" + s.Replace("\"", "\"\"") + "\"";
            using (var writer = new StreamWriter(fileName, false, utf8 ? Encoding.UTF8 : Encoding.Default))
            {
                foreach (var entry in entries)
                    writer.WriteLine(quote(entry.Header) + "," + quote(entry.Value));
            }
        }
    }

    /// <summary>
    /// Folders of the address panel, and the import of the older designer's address books.
    /// </summary>
    public static class AddressPanelHelper
    {
        /// <summary>
        /// A folder of the older designer under My Documents, for example "DYMO Label".
        /// </summary>
        public static string GetCALROREXFolder(string name)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name);
        }

        public static string GetDefaultAddressBookFolder()
        {
            string folder = App.AddressBookFolder;
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Copies the older designer's address books into the address book folder (existing files
        /// are kept) and lists them among the recent books.
        /// </summary>
        public static void ImportCALROREX7AddressBooks()
        {
            string oldFolder = GetCALROREXFolder("DYMO Label");
            if (!Directory.Exists(oldFolder))
                return;
            string folder = GetDefaultAddressBookFolder();
            foreach (string file in Directory.GetFiles(oldFolder, "*.abx"))
            {
                string target = Path.Combine(folder, Path.GetFileName(file));
                if (!File.Exists(target))
                    File.Copy(file, target);
                if (Properties.Settings.Default.AddressBooksMruList != null)
                    Properties.Settings.Default.AddressBooksMruList.Add(target);
            }
        }
    }
}
