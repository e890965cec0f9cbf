using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using DYMO.ArtPortfolio.ViewModels;
using DYMO.CALROREX;
using DYMO.CALROREX.LM500TS;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Runtime.TS;
using DYMO.Common;
using DYMO.WPFCommon.DataSourceClasses;
using Xunit;

namespace Tests._009
{
    public class LM500TSTests
    {
        // The labels downloaded to the device are made from the wizard's label and the data row, their file
        // names from the file-name mapping; a name that several rows get is reported non-unique and numbered by the
        // rows before it.
        // (The wizard's ModelMediator holds an OLE DB data source, which Mono lacks: the creator is used alone.)
        [Fact]
        public void LabelsAndFileNamesComeFromTheRows()
        {
            var creator = new TsLabelCreator { FileNameDataMapping = new DataMapping("FileName", new DataMappingItem[] { new DataMappingFieldItem("Name", null) }) };
            var table = new DataTable();
            table.Columns.Add("Name");
            foreach (string name in new[] { "Ann", "Bob", "Ann" })
                table.Rows.Add(name);

            var mappings = new DataMappingListCollection { new DataMapping(TsLabel.TextObjectName, new DataMappingItem[] { new DataMappingFieldItem("Name", null) }) };

            Assert.Equal("Bob", creator.CreateLabelFromMappings(new TsLabel(), mappings, table.Rows[1]).Text.Text);
            Assert.Equal("Bob", creator.FileNameFromMapping(table.Rows[1]));
            Assert.True(creator.IsFilenameNonUnique(table.Rows, table.Rows[2]));
            Assert.False(creator.IsFilenameNonUnique(table.Rows, table.Rows[1]));
            Assert.Equal(1, creator.GetNumberOfPrecedingNonUniqueFileNames(table.Rows, table.Rows[2]));
        }

        // The 500TS of a session, made as the printer list makes it (through the runtime's internal constructors).
        static void StartSession()
        {
            const BindingFlags internals = BindingFlags.Instance | BindingFlags.NonPublic;
            var printer = (Printer)Activator.CreateInstance(typeof(TapePrinter), internals, null, new object[] { "DYMO LabelManager 500TS", "DYMO LabelManager 500TS" }, null);
            ModelMediator.Instance.Refresh();
            ModelMediator.Instance.Printer = (CalrorexPrinter)Activator.CreateInstance(typeof(CalrorexPrinter), internals, null, new object[] { null, printer, RollSelection.Auto }, null);
        }

        // Clip art downloaded to the 500TS of the session lands in the device's clip-art folder.
        [Fact]
        public void DownloadedClipartIsListedBack()
        {
            StartSession();
            string file = Path.Combine(Path.GetTempPath(), "q009t-star.png");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });

            Assert.Equal("q009t-star.png", ModelMediator.Instance.DownloadClipart(file));

            var device = ModelMediator.Instance.NeptuneDevice;
            Assert.Contains(device.GetSubPaths(device.GetClipartFolder()), p => p.Path == "/Clipart/q009t-star.png" && p.FileSize == 3);
            ModelMediator.Instance.Refresh();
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
