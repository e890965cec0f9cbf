/*
 * Writes a one-record XML file into a temp folder whose name contains spaces, then reads it
 * through XmlTextSet by file URI with the XPath /names/name. It checks that one record comes back
 * keyed by the element name, and the folder is deleted in finally even when the test fails.
 */
using System;
using System.IO;
using System.Linq;
using DYMO.CALROREX.Runtime;
using Xunit;

namespace Tests._019
{
    // Text records read from an XML file given by its URI.
    public class XmlTextSetTests
    {
        [Fact]
        public void FileInFolderWithSpaceIsRead()
        {
            var dir = Path.Combine(Path.GetTempPath(), "xml text set " + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var file = Path.Combine(dir, "names.xml");
                File.WriteAllText(file, "<names><name>Ann Lee</name></names>");

                // new Uri(file) escapes the spaces in the path, so the read only succeeds if the
                // escaped URI still locates the file.
                var records = new XmlTextSet(new Uri(file), null, "/names/name", null, null).ToList();

                Assert.Equal("Ann Lee", Assert.Single(records)["name"].Text);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
