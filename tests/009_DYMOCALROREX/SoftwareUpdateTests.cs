using System;
using System.IO;
using DYMO.CALROREX;
using Xunit;

namespace Tests._009
{
    public class SoftwareUpdateTests
    {
        // J46: Help > Check for update (and the update notice) compares the version the update folder offers with
        // the running one; an unreadable folder offers nothing.
        [Fact]
        public void UpdateFolderVersionIsComparedWithTheRunningOne()
        {
            string dir = Path.Combine(Path.GetTempPath(), "t009update");
            Directory.CreateDirectory(dir);
            string folderUrl = new Uri(dir + Path.DirectorySeparatorChar).AbsoluteUri;
            File.WriteAllText(Path.Combine(dir, SoftwareUpdate.VersionFileName), " 8.7.2.1\r\n");

            Assert.Equal(new Version(8, 7, 2, 1), SoftwareUpdate.GetAvailableVersion(folderUrl));
            Assert.True(SoftwareUpdate.IsNewVersionAvailable(folderUrl, new Version(8, 7, 1, 9)));
            Assert.False(SoftwareUpdate.IsNewVersionAvailable(folderUrl, new Version(8, 7, 2, 1)));

            File.Delete(Path.Combine(dir, SoftwareUpdate.VersionFileName));
            Assert.False(SoftwareUpdate.IsNewVersionAvailable(folderUrl, new Version(1, 0)));
        }
    }
}
