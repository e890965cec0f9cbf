/*
 * Checks the saved-labels history: a list built in memory is saved to XML and loaded into a fresh
 * instance, with one label file deleted in between, and a truncated XML file is loaded to see it
 * rejected.
 */
using System.IO;
using System.Linq;
using System.Xml;
using DYMO.CALROREX;
using Xunit;

namespace Tests._009
{
    public class SavedLabelsTests
    {
        // The saved-labels history (most recent first) is written to its XML file and read back; entries whose
        // label file is gone are dropped on load.
        [Fact]
        public void HistoryIsSavedAndLoadedMostRecentFirst()
        {
            var dir = Path.Combine(Path.GetTempPath(), "t009mru");
            Directory.CreateDirectory(dir);
            string a = Path.Combine(dir, "a.label"), b = Path.Combine(dir, "b.label"), gone = Path.Combine(dir, "gone.label");
            File.WriteAllText(a, ""); File.WriteAllText(b, ""); File.WriteAllText(gone, "");
            var labels = new SavedLabels();
            labels.Add(new SavedLabelInfo(null, a));
            labels.Add(new SavedLabelInfo(null, gone));
            labels.Add(new SavedLabelInfo(null, b));
            // Adding a a second time leaves it listed once, ahead of b: after gone is dropped, the
            // expected load result is a, b, not a, b, a.
            labels.Add(new SavedLabelInfo(null, a));
            string xml = Path.Combine(dir, "SavedLabels.xml");
            labels.Save(xml);
            // Deleted after saving, so gone is still written to the XML and the drop can only
            // happen on load.
            File.Delete(gone);

            var loaded = new SavedLabels();
            loaded.Load(xml);

            Assert.Equal(new[] { a, b }, loaded.Cast<SavedLabelInfo>().Select(i => i.FileName));
        }

        [Fact]
        public void MalformedHistoryFileIsRefused()
        {
            string xml = Path.Combine(Path.GetTempPath(), "t009bad.xml");
            File.WriteAllText(xml, "<SavedLabelInfos><Info>");
            Assert.ThrowsAny<XmlException>(() => new SavedLabels().Load(xml));
        }
    }
}
