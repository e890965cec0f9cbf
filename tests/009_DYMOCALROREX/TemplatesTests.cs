/*
 * Loads the built-in layout list from the source tree, a hand-written user layout list and a
 * recent-layouts file, and checks which entries each loader keeps. Src finds files under the
 * part's source folder, and TempFile writes the throwaway label and XML files that the other two
 * tests point at.
 */
using System;
using System.IO;
using System.Linq;
using DYMO.CALROREX;
using Xunit;

namespace Tests._009
{
    public class TemplatesTests
    {
        static string Src(string path)
        {
            // Walks up from the test output folder to the first ancestor holding
            // 009_DYMOCALROREX/src, so the test can only run where the source tree sits above the
            // build output.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "009_DYMOCALROREX", "src")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "009_DYMOCALROREX", "src", path);
        }

        static string TempFile(string name, string content)
        {
            // All temp files share one folder, so a second call with the same name overwrites the
            // file.
            var dir = Path.Combine(Path.GetTempPath(), "t009tpl");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, content);
            return file;
        }

        // New label: the built-in layout list names the Address layout, and every layout it lists ships with the part.
        [Fact]
        public void BuiltInLayoutListNamesShippedLayouts()
        {
            var templates = new LabelTemplates();
            using (var s = File.OpenRead(Src("LabelTemplates/LabelTemplates.xml")))
                templates.Load(s);

            Assert.Contains(templates.Templates, t => t.FileName == "LabelTemplates/Address.label");
            // Template file names are relative to src, so Src resolves them, and the file name
            // becomes the failure message.
            Assert.All(templates.Templates, t => Assert.True(t.IsBuiltIn && File.Exists(Src(t.FileName)), t.FileName));
        }

        // Save as layout: user layouts whose file is gone, and entries without a file name, are skipped on load.
        [Fact]
        public void UserLayoutListSkipsMissingFiles()
        {
            string kept = TempFile("kept.label", "");
            // There are three entries: an existing user file with region EMEA, a path ending in
            // .gone that was never written, and a built-in entry with no FileName. Only the first
            // may survive the load.
            string xml = "<Templates><LabelTemplate FileName=\"" + kept + "\" IsBuiltIn=\"false\" MarketRegion=\"EMEA\"/>" +
                         "<LabelTemplate FileName=\"" + kept + ".gone\" IsBuiltIn=\"false\"/><LabelTemplate IsBuiltIn=\"true\"/></Templates>";
            var templates = new LabelTemplates();
            using (var s = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
                templates.Load(s);

            var t = Assert.Single(templates.Templates);
            Assert.Equal(kept, t.FileName);
            Assert.Equal(DYMO.Common.MarketRegion.EMEA, t.MarketRegion);
            Assert.False(t.IsBuiltIn);
        }

        // The recent layouts file drops entries whose layout file is gone and reads back what it wrote.
        [Fact]
        public void RecentLayoutsDropMissingFilesAndReadBack()
        {
            string a = TempFile("a.label", ""), b = TempFile("b.label", "");
            string xml = TempFile("RecentTemplates.xml", "<RecentTemplates><Template><FileName>" + a + "</FileName></Template>" +
                "<Template><FileName>" + a + ".gone</FileName></Template><Template/><Template><FileName>" + b + "</FileName></Template></RecentTemplates>");
            var recent = new RecentTemplates();
            recent.Load(xml);
            // The list is saved under another name and reloaded, so the final check covers what
            // Save wrote rather than the hand-written input with its dropped entries.
            string copy = Path.Combine(Path.GetDirectoryName(xml), "RecentTemplates2.xml");
            recent.Save(copy);

            var loaded = new RecentTemplates();
            loaded.Load(copy);

            Assert.Equal(new[] { a, b }, loaded.Select(t => t.FileName));
        }
    }
}
