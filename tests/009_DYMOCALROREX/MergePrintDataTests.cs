using System.Linq;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using Xunit;
using DataSource = DYMO.CALROREX.DataSource;

namespace Tests._009
{
    public class MergePrintDataTests
    {
        // The merge print data source applies its mappings to each source row (reading the CSV itself goes
        // through OleDbConnectionStringBuilder, which Mono lacks): two fields on two lines fill the address object.
        [Fact]
        public void RowsAreMappedToLabelText()
        {
            var mapping = new DataMapping("Address", new DataMappingItem[]
                { new DataMappingFieldItem("Name", null), new DataMappingNewLineItem(), new DataMappingFieldItem("City", null) });
            var rows = new ITextRecord[] { new TextRecord("Name", "Ann", "City", "Paris"), new TextRecord("Name", "Bob") };

            var texts = DataSource.ApplyMappings(rows, new IDataMapping[] { mapping }).Select(r => r["Address"].Text).ToList();

            Assert.Equal(new[] { "Ann\nParis", "Bob\n" }, texts);
        }
    }
}
