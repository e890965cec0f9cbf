/*
 * Checks one barcode object from start to finish. A dynamic die-cut label gets a barcode bound to
 * the "Code" column, and DataMappingHelper expands it into one label per table row. The last label
 * is rendered at 300 dpi through Skia and its pixels are sampled, then it is saved and opened
 * again. Both assemblies have to be registered with the ServiceLocator singleton before any label
 * is made, and the xUnit "ServiceLocator" collection keeps the classes that share it from running
 * in parallel.
 */
using System.IO;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Skia;
using Xunit;

namespace Tests._011
{
    /// <summary> A barcode label object through the Mac build's barcode engine: mapped from a table, rendered, saved and opened. </summary>
    [Collection("ServiceLocator")]
    public class BarcodeObjectTests
    {
        [Fact]
        public void BarcodeMappedFromTableRendersWithCaptionAndOpensAgain()
        {
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(SkiaDYMOBitmap).Assembly);
            var label = LabelFactory.CreateDynamicLabel((IDieCutLabelInfo)LabelInfoFactory.GetLabelInfoByName("30252 Address"));
            var code = label.LayoutManager.AddLabelObject<IBarcodeObject>();
            code.Data = ""; // measured on every change: empty data first, then a column
            code.AddMapping("Code");
            // The layout is in inches, so at 300 dpi this 2.5 x 0.8 inch object covers 750 x 240
            // pixels.
            label.LayoutManager.ReSize(code, new DYMOSize(2.5f, 0.8f));
            var table = new DataTable();
            table.Columns.Add(new DataColumn("Code"));
            foreach (var value in new[] { "A-1", "B-22", "C-333" })
            {
                var row = table.NewRow();
                row["Code"] = value;
                table.Rows.Add(row);
            }
            // Gives one label per row, in row order, and each carries its row's value.
            var labels = DataMappingHelper.GetMappedLabels(label, table).ToList();
            Assert.Equal(new[] { "A-1", "B-22", "C-333" }, labels.Select(l => l.LayoutManager.LabelObjects.OfType<IBarcodeObject>().Single().Data.Text));

            var mapped = labels[2].LayoutManager.LabelObjects.OfType<IBarcodeObject>().Single();
            Assert.True(mapped.IsValidRender);
            // The resolution must match the 300 given to the bitmap factory, or the sampled
            // rectangle would miss the object.
            var rect = ResolutionHelper.ToPixelFromInches(mapped.Layout.Rect, new Resolution(300));
            using (var bmp = (SkiaDYMOBitmap)new SkiaBitmapFactory().Create(labels[2], new Resolution(300), false, false))
            {
                // bars in the upper half of the object, the caption in the band under them
                int Dark(float top, float bottom) => Enumerable.Range((int)rect.Left, (int)rect.Size.Width).Sum(x =>
                    Enumerable.Range((int)top, (int)(bottom - top)).Count(y => bmp.SkiaBitmap.GetPixel(x, y).Red < 100));
                // The upper half is 120 rows across 750 columns, which is 90000 pixels, and more
                // than 5000 of them must be dark (red below 100).
                Assert.True(Dark(rect.Top, rect.Top + rect.Size.Height / 2) > 5000);
                // The bottom 30 rows are 0.1 inch at 300 dpi, the band where the caption is drawn.
                Assert.True(Dark(rect.Bottom - 30, rect.Bottom) > 100);
            }

            var file = Path.Combine(Path.GetTempPath(), "barcode.dlabel");
            Assert.True(labels[2].Save(file));
            var opened = new LabelHelper().OpenLabel(file).LayoutManager.LabelObjects.OfType<IBarcodeObject>().Single();
            // The temp file is deleted before the asserts run, so a failing assert leaves nothing
            // behind.
            File.Delete(file);
            Assert.Equal(new[] { "Code" }, opened.GetMappedColumns()); // the file keeps the mapping, not the row's value
            Assert.Equal(EBarcodeType.Code128Auto, opened.BarcodeType);
        }
    }
}
