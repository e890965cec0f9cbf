/*
 * Reads a whole CSV file and a stream through CsvReader with no encoding and a '\0' separator,
 * leaving both to be detected, and compares every parsed row.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using DYMO.LabelAPI;
using Xunit;

namespace Tests._011
{
    public class CsvReaderTests
    {
        // A file as the OLE DB text import opens it (encoding from the BOM, separator detected).
        [Fact]
        public void ReadsQuotedFieldsDoubledQuotesNewLinesBomAndDetectedSeparator()
        {
            var path = Path.GetTempFileName();
            try
            {
                // The file is tab-separated UTF-8 with a BOM: a quoted field keeps its comma and
                // tab, doubled quotes become one, and a quoted CRLF stays inside the field.
                File.WriteAllText(path, "Name\tNote\r\n\"Smith,\tJohn\"\t\"said \"\"hi\"\"\"\r\nMüller\t\"two\r\nlines\"\r\n", new UTF8Encoding(true));
                using (var reader = new CsvReader(path, null, '\0'))
                    Assert.Equal(new[]
                    {
                        new List<string> { "Name", "Note" },
                        new List<string> { "Smith,\tJohn", "said \"hi\"" },
                        new List<string> { "Müller", "two\r\nlines" },
                    }, reader.Read());
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void UnicodeBomIsDetectedOnAStreamAndTheListSeparatorIsUsedWithoutTabs()
        {
            var culture = CultureInfo.CurrentCulture;
            // The invariant culture has ',' as its list separator, and with no tab in the data
            // that is the separator this test expects; the finally block restores the caller's
            // culture.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
            var bytes = new List<byte>(Encoding.Unicode.GetPreamble());
            bytes.AddRange(Encoding.Unicode.GetBytes("a,\"b,c\"\nd,é"));
            using (var reader = new CsvReader(new MemoryStream(bytes.ToArray()), null, '\0'))
                Assert.Equal(new[] { new List<string> { "a", "b,c" }, new List<string> { "d", "é" } }, reader.Read());
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }
    }
}
