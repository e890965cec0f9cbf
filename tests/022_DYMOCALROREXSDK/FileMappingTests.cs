/*
 * Checks how CALROREX7FileMapping, built on a folder, turns legacy label file names into paths
 * under that folder's "Compatibility Labels" map, and returns an empty string when a name has no
 * mapping or mapping is switched off.
 */
using System.IO;
using DYMO.CALROREX.SDK.CALROREX7SDK;
using Xunit;

namespace Tests._022
{
    public class FileMappingTests
    {
        static string NewFolder()
        {
            // A random name per call keeps each test's map apart from the others'.
            string folder = Path.Combine(Path.GetTempPath(), "p022-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void FirstUseUnpacksTheMapAndUnknownNamesStayUnmapped()
        {
            string folder = NewFolder();
            var mapping = new CALROREX7FileMapping(folder);
            // The constructor writes a default filemap.xml into a folder that has none.
            Assert.True(File.Exists(Path.Combine(folder, "Compatibility Labels", "filemap.xml")));
            Assert.Equal("", mapping.GetMappedFileName(@"C:\Labels\Address.lwl"));
        }

        [Fact]
        public void LegacyNamesAndAliasesOpenTheMappedLabelUnlessMappingIsOff()
        {
            string folder = NewFolder(), labels = Path.Combine(folder, "Compatibility Labels");
            Directory.CreateDirectory(labels);
            // The entry's alias lets a second legacy name resolve to Address.label.
            File.WriteAllText(Path.Combine(labels, "filemap.xml"),
                "<MapEntries><MapEntry FileName=\"Address\"><alias>Addr</alias><alias></alias></MapEntry></MapEntries>");
            var mapping = new CALROREX7FileMapping(folder);
            Assert.Equal(Path.Combine(labels, "Address.label"), mapping.GetMappedFileName(@"C:\x\Addr.lwl"));
            Assert.Equal(Path.Combine(labels, "Address.label"), mapping.GetMappedFileName("Address.lwt"));
            // Lower case "addr" does not match the alias "Addr", so the lookup here is
            // case-sensitive.
            Assert.Equal("", mapping.GetMappedFileName("addr.lwl"));

            File.WriteAllText(Path.Combine(labels, "filemap.xml"),
                "<MapEntries Enabled=\" False \"><MapEntry FileName=\"Address\" /></MapEntries>");
            Assert.Equal("", new CALROREX7FileMapping(folder).GetMappedFileName("Address.lwl"));
        }
    }
}
