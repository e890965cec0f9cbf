/*
 * Builds a three-row table and checks that TsLabelCreator fills a copy of a design label from one
 * row through the data mappings, and that file names come from a mapped column, with rows sharing
 * a name detected and counted.
 */
using System.Data;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.DataSourceClasses;
using Xunit;

namespace Tests._006
{
    public class TsLabelCreatorTests
    {
        /// <summary>
        /// A mapping whose only item takes the named column's value for the given target.
        /// </summary>
        static DataMapping Field(string target, string field) =>
            new DataMapping(target, new DataMappingItem[] { new DataMappingFieldItem(field, null) });

        [Fact]
        public void LabelsAndFileNamesComeFromTheRows()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Code");
            foreach (var name in new[] { "Box", "Tin", "Box" })
                table.Rows.Add(name, name + "1");
            var mappings = new DataMappingListCollection(new[] { Field(TsLabel.TextObjectName, "Code") });
            var creator = new TsLabelCreator { FileNameDataMapping = Field("", "Name") };
            var design = new TsLabel();

            // Row 1 holds Tin and Tin1, so the mapped text object should read Tin1.
            TsLabel label = creator.CreateLabelFromMappings(design, mappings, table.Rows[1]);

            Assert.Equal("Tin1", label.Text.Text);
            Assert.Equal("", design.Text.Text);
            Assert.Contains("<character><code>84</code></character>", label.GetLabelXmlDocument(false).OuterXml);
            Assert.Equal("Tin", creator.FileNameFromMapping(table.Rows[1]));
            // Rows 0 and 2 both give Box, so row 2 repeats a name while Tin is unique; row 2 has
            // one earlier row with its name and row 0 has none.
            Assert.True(creator.IsFilenameNonUnique(table.Rows, table.Rows[2]));
            Assert.False(creator.IsFilenameNonUnique(table.Rows, table.Rows[1]));
            Assert.Equal(1, creator.GetNumberOfPrecedingNonUniqueFileNames(table.Rows, table.Rows[2]));
            Assert.Equal(0, creator.GetNumberOfPrecedingNonUniqueFileNames(table.Rows, table.Rows[0]));
        }
    }
}
