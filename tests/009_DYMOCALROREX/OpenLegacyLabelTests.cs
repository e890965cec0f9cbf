using System;
using System.IO;
using System.Text;
using DYMO.CALROREX.Legacy;
using Xunit;

namespace Tests._009
{
    public class OpenLegacyLabelTests
    {
        // Open .lwl: the version the open job checks against 6.0 comes from the file header (minor, then major);
        // a file without the label file signature reads as version 0 and the reader refuses it.
        [Fact]
        public void HeaderVersionIsReadAndFilesWithoutSignatureAreRefused()
        {
            var header = new byte[132];
            Encoding.ASCII.GetBytes("Dymo CALROREX Label File").CopyTo(header, 0);
            header[128] = 3;
            header[130] = 7;
            string lwl = Path.Combine(Path.GetTempPath(), "t009v7.lwl");
            File.WriteAllBytes(lwl, header);
            string other = Path.Combine(Path.GetTempPath(), "t009other.lwl");
            File.WriteAllBytes(other, Encoding.ASCII.GetBytes("not a label file"));

            var version = LWLReader.GetLWLVersion(lwl);

            Assert.Equal(7, version.Major);
            Assert.Equal(3, version.Minor);
            Assert.Equal(0, LWLReader.GetLWLVersion(other).Major);
            Assert.ThrowsAny<Exception>(() => new LWLReader(other));
        }
    }
}
