using System;
using System.Data;
using System.IO;
using System.Linq;
using DYMO.CALROREX.AddressBook;
using DYMO.WPFCommon.DataSourceClasses;
using Xunit;

namespace Tests._009
{
    public class AddressBookTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "q009a-ab-" + Guid.NewGuid().ToString("N"));

        public AddressBookTests()
        {
            // The settings' keywords cannot load here (the application settings class names WPF types).
            Directory.CreateDirectory(_folder);
            var keywords = new NameKeywordsDictionary();
            keywords.UpdateSalutation(new[] { "MR", "DR" }.ToList());
            keywords.UpdateHonoraries(new[] { "JR" }.ToList());
            keywords.UpdateCompanyIdentifiers(new[] { "INC" }.ToList());
            AddressEntryBuilder.NameKeywords = keywords;
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        // The address panel adds, edits and deletes entries, saves the book and opens it again in file-as order.
        [Fact]
        public void BookIsSavedAndOpenedInFileAsOrder()
        {
            string file = Path.Combine(_folder, "Friends.ABX");
            var book = new AddressBookManager();
            book.CreateNew(file, false);
            var john = book.AddEntry("John Smith\r\n1 Main St\r\nSpringfield", null);
            book.AddEntry("Ann Brown\r\n2 Oak Rd", "Brown, Ann");
            var gone = book.AddEntry("Zed\r\nNowhere", null);
            book.UpdateEntry(john, "John Smith\r\n3 Elm St", "Smith, John");
            book.DeleteEntries(new[] { gone });
            book.Save();

            var reopened = new AddressBookManager();
            reopened.Open(file);

            Assert.Equal(new[] { "Brown, Ann", "Smith, John" }, reopened.Addresses.Select(e => e.Header));
            Assert.Equal("John Smith\r\n3 Elm St", reopened.Addresses[1].Value);
            Assert.False(reopened.IsDataList);
        }

        // The file-as choices come from the name line: keywords dropped, "Last, Given" for persons, companies whole.
        [Fact]
        public void NameKeywordsShapeTheFileAsChoices()
        {
            Assert.Equal(new[] { "Mr. John Paul Smith Jr", "Smith, John Paul" }, new AddressBookEntry("Mr. John Paul Smith Jr\r\n1 Main St", true).NamePermutations);
            Assert.Equal(new[] { "Acme Tools Inc." }, new AddressBookEntry("Acme Tools Inc.\r\nBox 1", true).NamePermutations);
            Assert.Equal(new[] { "Mr. John", "Smith Jr" }, AddressEntryBuilder.ParseNames("Mr. John Smith Jr", false));
            Assert.Equal(new[] { "12 Apples" }, new AddressBookEntry("12 Apples\r\nred", false).NamePermutations);
        }

        // Editing an address: a file-as choice from the list is a permutation, typed text is custom, cancel reverts.
        [Fact]
        public void EditedAddressTracksFileAsChoice()
        {
            var entry = new AddressBookEntry("John Smith\r\nRome", true);
            var edited = new EditedAddress(entry, false);

            edited.AddressFileAs = "Smith, John";
            Assert.True(edited.IsDefaultPermutation);
            Assert.Equal(1, edited.PermutationIndex);
            edited.AddressFileAs = "Johnny";
            Assert.False(edited.IsDefaultPermutation);
            Assert.True(edited.IsModified);
            edited.ClearModifiedFlag();
            Assert.Equal("John Smith", edited.AddressFileAs);
            Assert.False(edited.IsModified);
        }

        // The search box keeps the entries holding all (or any) of the words.
        [Fact]
        public void SearchMatchesAllOrAnyWord()
        {
            var book = new AddressBookManager();
            book.AddEntry("Ann Brown\r\nParis", null);
            book.AddEntry("Bob Stone\r\nRome", null);

            Assert.Equal(new[] { "Ann Brown" }, book.Addresses.Search("paris ann", true).Select(e => e.Header));
            Assert.Equal(2, book.Addresses.Search("paris bob", false).Count());
            Assert.Empty(book.Addresses.Search("paris bob", true));
        }

        // The import wizard's mapping turns each row into an address, skipping the header row and empty rows.
        [Fact]
        public void ImportedRowsAreMappedAndFiledByLastName()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("City");
            table.Rows.Add("Name", "City");
            table.Rows.Add("John Smith", "Rome");
            table.Rows.Add("", "");
            var mapping = new DataMapping("", new DataMappingItem[] { new DataMappingFieldItem("Name", null), new DataMappingNewLineItem(), new DataMappingFieldItem("City", null) });
            var book = new AddressBookManager();

            int added = book.ImportRows(table, mapping, true, AddressBookFileAsSort.AddressBookFileAsSortLastName);

            Assert.Equal(1, added);
            Assert.Equal("Smith, John", book.Addresses[0].Header);
            Assert.Equal("John Smith" + Environment.NewLine + "Rome", book.Addresses[0].Value);
        }

        // The address fixer settings file keeps the standardization and the mixed-case words.
        [Fact]
        public void AddressFixerSettingsRoundTrip()
        {
            var settings = new DYMO.CALROREX.AddressFixerSettings.Settings { Standardization = DYMO.AddressFixer.AddressStandardization.MixedCase };
            settings.MixCaseDict["Mcdonald"] = "McDonald";
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(DYMO.CALROREX.AddressFixerSettings.Settings));
            var text = new StringWriter();
            serializer.Serialize(text, settings);

            var read = (DYMO.CALROREX.AddressFixerSettings.Settings)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Equal(DYMO.AddressFixer.AddressStandardization.MixedCase, read.Standardization);
            Assert.Equal("McDonald", read.MixCaseDict["Mcdonald"]);
            Assert.Equal("IBM", read.MixCaseDict["Ibm"]);
        }

        // A file that is not an address book is refused and leaves the panel empty.
        [Fact]
        public void OtherXmlIsNotOpened()
        {
            string file = Path.Combine(_folder, "Other.ABX");
            File.WriteAllText(file, "<Labels><Entry>x</Entry></Labels>");
            var book = new AddressBookManager();
            book.AddEntry("Ann", null);

            Assert.Throws<InvalidDataException>(() => book.Open(file));
            Assert.Empty(book.Addresses);
        }
    }
}
