/*
 * Checks how the WPFCommon mapping classes turn a data row into text and how field items compare.
 * In the first test the row has a filled column and an empty one, and the list also names a column
 * that does not exist. The single mapping returned keeps the target name and only the pieces "Hi "
 * and "Ann", so both the empty value and the missing column add nothing.
 */
using System.Data;
using System.Linq;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.HelperClasses;
using Xunit;

namespace Tests._004
{
    public class MappingTests
    {
        [Fact]
        public void SerializationEditorGetsTheRowValuesAsTextAndDropsEmptyFields()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Empty");
            DataRow row = table.Rows.Add("Ann", "");
            var list = new DataMappingList();
            list.Add(new DataMappingTextItem(new TextData("Hi ")));
            list.Add(new DataMappingFieldItem("Name", null));
            list.Add(new DataMappingFieldItem("Empty", null));
            list.Add(new DataMappingFieldItem("Missing", null));

            DataMapping mapping = DataMappingHelper.getOneTextMapping(list, "Text0", row).Single();

            Assert.Equal("Text0", mapping.TargetFieldName);
            Assert.Equal(new[] { "Hi ", "Ann" }, mapping.Items.Cast<DataMappingTextItem>().Select(i => i.Text.Text).ToArray());
        }

        [Fact]
        public void FieldItemsWithoutStyleCompareByName()
        {
            Assert.True(new DataMappingFieldItem("Name", null).Equals(new DataMappingFieldItem("Name", null)));
            // A field item with a null name is not equal to one with a name, even when both styles
            // are null.
            Assert.False(new DataMappingFieldItem(null, null).Equals(new DataMappingFieldItem("Name", null)));
        }
    }
}
