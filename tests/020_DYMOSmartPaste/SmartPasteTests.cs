/*
 * Checks how SmartPaste turns pasted text or a file into labels. Tab-separated rows become labels
 * with each field on its own line, blank lines separate blocks in a file, and blank input or a
 * missing file gives zero labels.
 */
using System.IO;
using DYMO.SmartPaste;
using Xunit;

namespace Tests._020
{
    public class SmartPasteTests
    {
        [Fact]
        public void RowsBecomeLabelsWithFieldsOnSeparateLines()
        {
            var paste = new SmartPaste();
            // The quoted field keeps its embedded tab and the blank line between rows is skipped,
            // so two labels come back; an index past the end returns an empty string.
            Assert.Equal(2, paste.ReadFromString("Ann\t\"12 Main St\tApt 1\"\tTown\r\n\r\nBob\tElm Rd\n"));
            Assert.Equal("Ann\r\n12 Main St\tApt 1\r\nTown", paste.GetLabel(0));
            Assert.Equal("Bob\r\nElm Rd", paste.GetLabel(1));
            Assert.Equal("", paste.GetLabel(2));
        }

        [Fact]
        public void FileBlocksSeparatedByBlankLinesBecomeLabels()
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "Ann\n12 Main St\n\nBob\nElm Rd\n");
                var paste = new SmartPaste();
                Assert.Equal(2, paste.ReadFromFile(path));
                Assert.Equal(2, paste.GetLabelCount());
                // In file mode the first block keeps a trailing CRLF, while the last one does not.
                Assert.Equal("Ann\r\n12 Main St\r\n", paste.GetLabel(0));
                Assert.Equal("Bob\r\nElm Rd", paste.GetLabel(1));
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void EmptyInputAndMissingFileGiveNoLabels()
        {
            var paste = new SmartPaste();
            Assert.Equal(0, paste.ReadFromString(" \r\n\t\r\n"));
            Assert.Equal(0, paste.ReadFromFile(Path.Combine(Path.GetTempPath(), "no-such-smartpaste.txt")));
        }
    }
}
