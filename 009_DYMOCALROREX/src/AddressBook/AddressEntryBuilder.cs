using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.AddressBook
{
    /// <summary>
    /// Builds address texts and their "file as" names; the name keywords (salutations, honoraries,
    /// company identifiers) come from NameKeywordsSettings.
    /// </summary>
    public static class AddressEntryBuilder
    {
        private static readonly string[] LineBreaks = { "\r\n", "\n", "\r" };
        private static NameKeywordsDictionary _nameKeywords;

        /// <summary>
        /// The keywords names are parsed with: those of the settings unless others are set.
        /// </summary>
        public static NameKeywordsDictionary NameKeywords
        {
            get { return _nameKeywords ?? SettingsKeywords(); }
            set { _nameKeywords = value; }
        }

        private static NameKeywordsDictionary SettingsKeywords()
        {
            return NameKeywordsSettings.Default.NameKeywords;
        }

        public static string GetFirstLineOfAddress(string address)
        {
            return (address ?? string.Empty).Split(LineBreaks, StringSplitOptions.None)
                .Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? string.Empty;
        }

        /// <summary>
        /// Trims every line and drops the empty ones (only the trailing ones when removeEmptyLines
        /// is false).
        /// </summary>
        public static string FormatAddressData(string data, bool removeEmptyLines)
        {
            var lines = (data ?? string.Empty).Split(LineBreaks, StringSplitOptions.None).Select(l => l.Trim()).ToList();
            if (removeEmptyLines)
                lines.RemoveAll(l => l.Length == 0);
            while (lines.Count > 0 && lines[lines.Count - 1].Length == 0)
                lines.RemoveAt(lines.Count - 1);
            return string.Join(Environment.NewLine, lines);
        }

        public static string ComposeName(string name1, string name2, string separator)
        {
            if (string.IsNullOrEmpty(name1))
                return name2 ?? string.Empty;
            if (string.IsNullOrEmpty(name2))
                return name1;
            return name1 + separator + name2;
        }

        public static List<string> ParseNames(string name, bool removeKeywords)
        {
            return ParseNames(name, removeKeywords, NameKeywords);
        }

        /// <summary>
        /// Splits a name line into [given names, last name]. A company name (holding a company
        /// identifier) or a single word comes back whole. Salutations before and honoraries after
        /// the name are dropped when removeKeywords is set, else kept with the part they touch.
        /// </summary>
        public static List<string> ParseNames(string name, bool removeKeywords, NameKeywordsDictionary keywords)
        {
            var words = (name ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
            Func<string, List<string>, bool> isIn = (w, list) => list.Contains(w.Trim('.', ',').ToUpper());
            if (words.Any(w => isIn(w, keywords.CompanyIdentifiers)))
                return new List<string> { string.Join(" ", words) };

            var prefix = new List<string>();
            var suffix = new List<string>();
            while (words.Count > 1 && isIn(words[0], keywords.Salutation))
            {
                prefix.Add(words[0]);
                words.RemoveAt(0);
            }
            while (words.Count > 1 && isIn(words[words.Count - 1], keywords.Honoraries))
            {
                suffix.Insert(0, words[words.Count - 1]);
                words.RemoveAt(words.Count - 1);
            }
            if (words.Count == 0)
                return new List<string>();
            if (words.Count == 1)
                return new List<string> { string.Join(" ", removeKeywords ? words : prefix.Concat(words).Concat(suffix)) };

            var given = words.Take(words.Count - 1);
            var last = words.Skip(words.Count - 1);
            if (!removeKeywords)
            {
                given = prefix.Concat(given);
                last = last.Concat(suffix);
            }
            return new List<string> { string.Join(" ", given), string.Join(" ", last) };
        }

        /// <summary>
        /// The "file as" choices of an address: its first line, then "Last, Given" when the line is
        /// a person's name. Data records offer their first line only.
        /// </summary>
        public static List<string> GetNamePermutations(string value, bool isAddress)
        {
            var result = new List<string>();
            string firstLine = GetFirstLineOfAddress(value);
            if (firstLine.Length == 0)
                return result;
            result.Add(firstLine);
            if (isAddress)
            {
                var names = ParseNames(firstLine, true);
                if (names.Count >= 2)
                    result.Add(ComposeName(names[1], names[0], ", "));
            }
            return result;
        }

        /// <summary>
        /// The file-as name of an imported address for the chosen sort.
        /// </summary>
        public static string GetFileAs(string address, AddressBookFileAsSort sort)
        {
            var permutations = GetNamePermutations(address, true);
            if (sort == AddressBookFileAsSort.AddressBookFileAsSortLastName && permutations.Count > 1)
                return permutations[1];
            return permutations.FirstOrDefault() ?? string.Empty;
        }

        public static string MapFieldsIntoAddress(DataRow row, DataMapping dataMapping)
        {
            if (row == null || dataMapping == null)
                return string.Empty;
            return FormatAddressData(dataMapping.Map(row).Text, false);
        }
    }
}
