using System.Data;
using System.IO;
using System.Linq;
using DYMO.ArtPortfolio.ViewModels;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.DataSourceClasses;
using Xunit;

namespace Tests._009
{
    public class LM500TSTests
    {
        // J45: the labels downloaded to the device get their file names from the data source's file-name
        // mapping; a name that several rows get is reported non-unique and numbered by the rows before it.
        // (The wizard's ModelMediator holds an OLE DB data source, which Mono lacks: the creator is used alone.)
        [Fact]
        public void FileNamesComeFromTheMapping()
        {
            var creator = new TsLabelCreator { FileNameDataMapping = new DataMapping("FileName", new DataMappingItem[] { new DataMappingFieldItem("Name", null) }) };
            var table = new DataTable();
            table.Columns.Add("Name");
            foreach (string name in new[] { "Ann", "Bob", "Ann" })
                table.Rows.Add(name);

            Assert.Equal("Bob", creator.FileNameFromMapping(table.Rows[1]));
            Assert.True(creator.IsFilenameNonUnique(table.Rows, table.Rows[2]));
            Assert.False(creator.IsFilenameNonUnique(table.Rows, table.Rows[1]));
            Assert.Equal(1, creator.GetNumberOfPrecedingNonUniqueFileNames(table.Rows, table.Rows[2]));
        }

        // The clip-art library keeps the art the user added (first) in its XML; a deleted one is gone.
        [Fact]
        public void ClipartLibraryKeepsUserArt()
        {
            var manager = new ClipartManager();
            manager.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Clipart><Art Category=\"Arrows\" Unicode=\"A\"/></Clipart>")));
            var added = manager.Add("UserDefined", @"C:\art\star.png");
            manager.Add("UserDefined", @"C:\art\moon.png");
            manager.Delete(added);
            var stream = new MemoryStream();
            manager.Save(stream);

            var read = new ClipartManager();
            read.Load(new MemoryStream(stream.ToArray()));

            Assert.Equal(new[] { @"C:\art\moon.png", null }, read.Select(a => a.FileName));
            Assert.True(read.Last().IsBuiltin);
        }
    }
}
