/*
 * Builds a die-cut label with a shape, a date, a circular text and a text object mapped to two
 * fields, saves it, and opens it both through LabelHelper and through the file service. The order
 * the objects are added in is the order checked after opening, index 0 to 3.
 */
using System.IO;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Xunit;

namespace Tests._011
{
    /// <summary> A label saved by the model and opened again by the platform helper (upgrade chain, schema check) and by the file service, date, circular text and the spaces between mapped fields included. </summary>
    [Collection("ServiceLocator")]
    public class LabelHelperTests
    {
        [Fact]
        public void SavedLabelOpensAgain()
        {
            // Both assemblies must be in the locator before the factories and the helper are used.
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelHelper).Assembly);
            var label = LabelFactory.CreateDynamicLabel((IDieCutLabelInfo)LabelInfoFactory.GetLabelInfoByName("30252 Address"));
            label.LayoutManager.AddLabelObject<IShapeObject>().ShapeType = EShapeType.Ellipse;
            label.LayoutManager.AddLabelObject<IDateTimeObject>().Format = EDateFormat.DayMonthLongYear;
            label.LayoutManager.AddLabelObject<ICircularTextObject>().CurveType = ECurvedTextType.BottomArc;
            var text = label.LayoutManager.AddLabelObject<ITextObject>();
            text.FormattedText = new DYMOFormattedText("Hello", "Arial", 12, new DYMOSolidColorBrush(DYMOColor.Black));
            text.AddMapping("First");
            text.AddMapping("Last");
            var table = new DataTable();
            table.Columns.Add(new DataColumn("First"));
            table.Columns.Add(new DataColumn("Last"));
            var row = table.NewRow();
            row["First"] = "Ann";
            row["Last"] = "Archer";
            table.Rows.Add(row);
            // Mapping row 0 appends the First and Last values to the text, each after a space, so
            // Hello, Ann and Archer give Hello Ann Archer.
            text.MapData(table, 0);
            var file = Path.Combine(Path.GetTempPath(), "j10.dlabel");
            Assert.True(label.Save(file));
            var opened = new LabelHelper().OpenLabel(file);
            // The file service assembly is registered only here, after the helper has already
            // opened the file without it.
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(IFileService).Assembly);
            var served = ServiceLocator.Instance.CreateServiceFromInterface<IFileService>().Value.OpenFile<DYMOLabel<ILayoutManager>>(file);
            // Both labels are already in memory, so the file can be deleted before the checks.
            File.Delete(file);
            Assert.Equal("Hello Ann Archer", ((ITextObject)served.LayoutManager.LabelObjects.Last()).FormattedText.ToString());
            Assert.Equal("30252 Address", opened.LabelInfo.Name);
            var objects = opened.LayoutManager.LabelObjects.ToList();
            Assert.Equal(EShapeType.Ellipse, ((IShapeObject)objects[0]).ShapeType);
            Assert.Equal(EDateFormat.DayMonthLongYear, ((IDateTimeObject)objects[1]).Format);
            Assert.Equal(ECurvedTextType.BottomArc, ((ICircularTextObject)objects[2]).CurveType);
            Assert.Equal("Hello Ann Archer", ((ITextObject)objects[3]).FormattedText.ToString());
            var bad = Path.Combine(Path.GetTempPath(), "j10bad.dlabel");
            // A root holding only the label name, with no layout, must fail to open with the
            // serialization exception.
            File.WriteAllText(bad, "<DYMOLabel><LabelName>30252 Address</LabelName></DYMOLabel>");
            Assert.Throws<DYMO.CrossPlatform.Common.DYMOSerializationException>(() => new LabelHelper().OpenLabel(bad));
            File.Delete(bad);
        }
    }
}
